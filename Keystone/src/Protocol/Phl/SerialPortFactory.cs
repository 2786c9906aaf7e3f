/*
 * Creates the serial media at 1200 baud, 8 data bits, no parity and the given stop bits. The
 * second overload returns the media as ISerialMedia, or null if it does not implement that
 * interface.
 */
using System.Diagnostics.CodeAnalysis;
using Keystone.Ports;
using SerialPort = Keystone.Ports.SerialPort;
using StopBits = Keystone.Ports.StopBits;

namespace Keystone.Protocol.Phl
{
    [ExcludeFromCodeCoverage]
    public static class SerialPortFactory
    {
        public static IPhysicalMedia GetSerial(string portName, int buffersize, StopBits stopbits)
        {
            return new SerialAsyncRead(new SerialPort(portName, 1200, 8, Parity.None, stopbits, new NullNativeSerial()), buffersize);
        }

        public static ISerialMedia GetSerial(IPhysicalMedia current) {
            return current as ISerialMedia;
        }
    }
}
