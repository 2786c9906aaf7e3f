/*
 * Serial port contract: baud rate, parity, stop bits, data bits and port name, plus Open, Close
 * and IsOpen. The Parity and StopBits types come from Keystone.Ports.
 */
using Keystone.Ports;
using System;

namespace Keystone.Protocol.Phl
{
    public interface ISerialMedia
    {
        Int32 Baud { get; set; }

        Parity Parity { get; set; }

        StopBits StopBits { get; set; }

        Int32 DataBits { get; set; }

        String PortName { get; set; }

        Boolean IsOpen { get; }

        void Open();

        void Close();
    }
}
