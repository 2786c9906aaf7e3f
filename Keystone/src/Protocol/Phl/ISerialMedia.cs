using System;
using System.IO;

namespace Keystone.Protocol.Phl
{
    /// <summary>
    /// The byte-level link: this part adds SerialError; IPhysicalMedia.cs holds the writes, plus
    /// the circular buffer that read callbacks fill.
    /// </summary>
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
