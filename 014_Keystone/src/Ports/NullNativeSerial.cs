using System;
using System.Threading.Tasks;

namespace Keystone.Ports
{
    /// <summary>
    /// Placeholder used before a real port is chosen: it lists no ports and never opens, so a
    /// SerialPort on it fails to open.
    /// </summary>
    public class NullNativeSerial : INativeSerial
    {
        public string Version => "0.1";
        public string PortName { get; set; }

        public string[] GetPortNames()
        {
            return new string[0];
        }

        public Task<string[]> GetPortNamesAsync()
        {
            return Task.FromResult(GetPortNames());
        }

        public Task<string> FindCandidatePortAsync(int delay, string portToFind)
        {
            return Task.FromResult<string>(null);
        }

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public bool DiscardNull { get; set; }
        public byte ParityReplace { get; set; }
        public bool TxContinueOnXOff { get; set; }
        public int XOffLimit { get; set; }
        public int XOnLimit { get; set; }
        public bool BreakState { get; set; }
        public int DriverInQueue { get; set; }
        public int DriverOutQueue { get; set; }
        public int BytesToRead => 0;
        public int BytesToWrite => 0;
        public bool CDHolding => false;
        public bool CtsHolding => false;
        public bool DsrHolding => false;
        public bool RingHolding => false;
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public Handshake Handshake { get; set; }

        public bool IsOpen => false;
        public bool IsRunning => false;

        public void DiscardInBuffer()
        {
        }

        public void DiscardOutBuffer()
        {
        }

        public void GetPortSettings()
        {
        }

        public void SetPortSettings()
        {
        }

        public void Open()
        {
        }

        public void Close()
        {
        }

        public SerialBuffer CreateSerialBuffer(int readBuffer, int writeBuffer)
        {
            return new SerialBuffer(readBuffer, writeBuffer, false);
        }

        public void StartMonitor(SerialBuffer buffer, string name)
        {
        }

        public void Dispose()
        {
        }

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;
        public event EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;
        public event EventHandler<SerialPinChangedEventArgs> PinChanged;
    }
}
