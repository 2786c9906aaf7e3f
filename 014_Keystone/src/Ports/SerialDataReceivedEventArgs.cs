using System;

namespace Keystone.Ports
{
    public class SerialDataReceivedEventArgs : EventArgs
    {
    }
}
