/*
 * Flag set of reasons a frame failed. Each reason has its own bit, from bit 0 to bit 7, so several
 * can be combined, and None (0) means no bit is set.
 */
using System;

namespace Keystone.Protocol.Frame
{
    [Flags]
    public enum FrameError
    {
        None,
        Checksum  = 1 << 0,
        SilentTimeout = 1 << 1,
        LoudTimeout = 1 << 2,
        SourceAddress = 1 << 3,
        DestinationAddress = 1 << 4,
        NotExtended = 1 << 5,
        NotKmpFrame = 1 << 6,
        SequenceNumber = 1 << 7
    }
}
