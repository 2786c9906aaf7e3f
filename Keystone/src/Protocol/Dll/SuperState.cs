/*
 * Base for the data-link states: every call receives the controller as context, and the default
 * address setters only store the addresses there, so subclasses call base and then switch state.
 */
using System.Collections.Generic;
using Keystone.Protocol.Frame;

namespace Keystone.Protocol.Dll
{
    internal abstract class SuperState {
        public abstract void Send(DataLinkController context, List<byte> buffer, FrameType frameType);
        public abstract void ReceiveAsync(DataLinkController context, KmpFrame frame);

        public virtual void SetBasicAddress(DataLinkController context, byte address) {
            context.SetAddress(address);
        }

        public virtual void SetExtendedAddress(DataLinkController context, ushort destination, ushort source, ExtendedRevision rev) {
            context.SetAddress(destination, source);
        }
    }
}
