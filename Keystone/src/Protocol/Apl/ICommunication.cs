/*
 * Declares the application-layer link. GetData takes an outgoing AplFrame and returns an AplFrame.
 * Around it sit basic and extended addressing, the serial settings, a frame queue, the last frame
 * and error, the timeout and the retry count.
 */
using Keystone.Protocol.Dll;
using Keystone.Protocol.Frame;
using Keystone.Protocol.Phl;
using System.Collections.Generic;

namespace Keystone.Protocol.Apl
{
    public interface ICommunication
    {
        AplFrame GetData(AplFrame outgoing);

        void PreAmble();

        bool SetBasicAddress(byte destination);

        bool SetExtendedAddress(ushort destination, ushort source, ExtendedRevision rev);

        ISerialMedia SerialSettings { get; }

        KmpFrame LastError { get; }

        KmpFrame LastFrame { get; }

        Queue<KmpFrame> FrameList { get; }

        int Timeout { get; set; }

        uint Retries { get; set; }
    }
}
