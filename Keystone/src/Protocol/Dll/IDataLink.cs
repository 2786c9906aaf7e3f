/*
 * Data-link contract: Send passes a byte list and a frame type down. Results come back as a
 * KmpFrame through the OnSucces or OnError events, not as a return value. Addressing and Timeout
 * are set on the link itself.
 */
using System;
using Keystone.Protocol.Frame;
using System.Collections.Generic;

namespace Keystone.Protocol.Dll
{
    public interface IDataLink
    {
        void Send(List<byte> buffer, FrameType frameType);

        void PreAmble();

        int Timeout { get; set; }

        void SetBasicAddress(byte destination);

        void SetExtendedAddress(ushort destination, ushort source, ExtendedRevision rev);

        event Action<KmpFrame> OnSucces;

        event Action<KmpFrame> OnError;
    }
}
