using System;
using System.IO;

namespace Keystone.Protocol.Phl
{
    /// <summary>
    /// The byte-level link: writes, plus a circular buffer that read callbacks fill.
    /// </summary>
    // IPhysicalMedia.cs holds the rest of this interface (SerialDataReceived, SerialInputBuffer,
    // Write, Open, Close); this part adds SerialError.
    public partial interface IPhysicalMedia
    {
        event System.Action<IOException> SerialError;
    }

    public interface ISerialMedia
    {
        string PortName { get; set; }
        int Baud { get; set; }
        Ports.Parity Parity { get; set; }
        Ports.StopBits StopBits { get; set; }
        int DataBits { get; set; }

        void Open();
        void Close();

        bool IsOpen { get; }
    }
}
