using System.Threading.Tasks;

namespace Keystone.Ports
{
    /// <summary>
    /// Placeholder used before a real port is chosen: it lists no ports and never opens, so a
    /// SerialPort on it fails to open.
    /// </summary>
    public class NullNativeSerial : INativeSerial
    {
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
        public bool DtrEnable { get; set; }

        public bool IsOpen => false;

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
    }
}
