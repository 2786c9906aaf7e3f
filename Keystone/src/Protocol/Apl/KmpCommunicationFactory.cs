using System.Diagnostics.CodeAnalysis;
using Keystone.Protocol.Dll;
using Keystone.Protocol.Phl;
using Keystone.Ports;

namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// Factory to create the KmpCommunication.
    /// Creates PHL, DLL and APL instances, and initializes the parameters of the PHL according to the parameters in the DLL.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class KmpCommunicationFactory
    {
        /// <summary>
        /// Creates an APL communication instance using a Serial Port communication layer, DLL and APL
        /// </summary>
        /// <param name="portName">COM Port name to use (COM1 for Windows, /tty/USB0 for Linux, etc.)p</param>
        /// <param name="timeout">Amount of time (in ms) to wait before timeout</param>
        /// <param name="retries"></param>
        /// <param name="stopbits">Number of stop bits to use when creating the communication</param>
        /// <param name="serialPort">Instance of the serial port to use</param>
        /// <returns></returns>
        public static KmpCommunication GetKmpCommunication(string portName, int timeout, uint retries, StopBits stopbits, INativeSerial serialPort)
        {
            // This overload always uses 1200 baud and two stop bits; the stopbits argument is
            // ignored.
            SerialAsyncRead phl = new SerialAsyncRead(new SerialPort(portName, 1200, 8, Parity.None, StopBits.Two, serialPort), 1024);
            IDataLink dll = DataLinkFactory.GetDataLink(phl, timeout);
            return new KmpCommunication(dll, phl, retries);
        }
        /// <summary>
        /// Creates an APL communication instance using a Serial Port communication layer, DLL and APL
        /// </summary>
        /// <param name="portName">COM Port name to use (COM1 for Windows, /tty/USB0 for Linux, etc.)p</param>
        /// <param name="timeout">Amount of time (in ms) to wait before timeout</param>
        /// <param name="retries"></param>
        /// <param name="baud">Communication speed in bits per second</param>
        /// <param name="stopbits">Number of stop bits to use when creating the communication</param>
        /// <param name="serialPort">Instance of the serial port to use</param>
        /// <returns></returns>
        public static KmpCommunication GetKmpCommunication(string portName, int timeout, uint retries, int baud, StopBits stopbits, INativeSerial serialPort)
        {
            // Receive buffer is 1024 bytes; the data link is built on the same port object that is
            // kept as SerialSettings.
            SerialAsyncRead phl = new SerialAsyncRead(new SerialPort(portName, baud, 8, Parity.None, stopbits, serialPort), 1024);
            IDataLink dll = DataLinkFactory.GetDataLink(phl, timeout);
            return new KmpCommunication(dll, phl, retries);
        }
    }
}
