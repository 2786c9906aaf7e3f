using System.Threading.Tasks;

namespace Keystone.Ports
{
    /// <summary>
    /// The platform side of a serial port (Bluetooth, USB, ...). SerialPort copies its settings
    /// here, opens it, then hands it a SerialBuffer: the implementation moves bytes between the
    /// device and that buffer on its own read and write tasks, started by StartMonitor.
    /// </summary>
    public interface INativeSerial
    {
        string PortName { get; set; }

        string[] GetPortNames();
        Task<string[]> GetPortNamesAsync();

        /// <summary>
        /// Looks for up to delay milliseconds for a port; returns null when none is found.
        /// </summary>
        Task<string> FindCandidatePortAsync(int delay, string portToFind);

        int BaudRate { get; set; }
        int DataBits { get; set; }
        Parity Parity { get; set; }
        StopBits StopBits { get; set; }
        bool DtrEnable { get; set; }

        bool IsOpen { get; }

        /// <summary>
        /// Sends the settings to the device; called after Open.
        /// </summary>
        void SetPortSettings();

        void Open();
        void Close();

        /// <summary>
        /// Creates the buffer the monitor tasks use; called before StartMonitor.
        /// </summary>
        SerialBuffer CreateSerialBuffer(int readBuffer, int writeBuffer);

        /// <summary>
        /// Starts the tasks that drain buffer.Serial.WriteBuffer to the device and fill
        /// buffer.Serial.ReadBuffer from it.
        /// </summary>
        void StartMonitor(SerialBuffer buffer, string name);
    }
}
