using System;

namespace Keystone.Ports
{
    public class SerialPinChangedEventArgs : EventArgs
    {
    }
}
