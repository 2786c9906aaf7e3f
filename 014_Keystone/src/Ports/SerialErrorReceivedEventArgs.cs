using System;

namespace Keystone.Ports
{
    public class SerialErrorReceivedEventArgs : EventArgs
    {
    }
}
