using System;
using System.IO;

namespace Keystone.Protocol.Phl
{
    /// <summary>
    /// The byte-level link: writes, plus a circular buffer that read callbacks fill.
    /// </summary>
    public interface IPhysicalMedia
    {
        event System.Action SerialDataReceived;
        event System.Action<IOException> SerialError;
        ICircularBuffer<byte> SerialInputBuffer { get; }
        void Write(byte[] data, int offset, int length);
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
