/*
 * Partial interface for a byte medium: Write sends a slice of an array, received bytes are exposed
 * through SerialInputBuffer, and SerialDataReceived signals new input. Open and Close bracket its
 * use.
 */
using System;

namespace Keystone.Protocol.Phl
{
    public partial interface IPhysicalMedia
    {
        void Write(byte[] data, int offset, int lenght);

        ICircularBuffer<byte> SerialInputBuffer { get; }

        void Open();

        void Close();

        event Action SerialDataReceived;
    }
}
