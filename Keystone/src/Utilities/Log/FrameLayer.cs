/*
 * Flags naming the protocol layers for frame logging. None is bit 0 (value 1), not zero, so a
 * zeroed FrameLayer matches no named member.
 */
using System;

namespace Keystone.Utilities.Log
{
    [Flags]
    public enum FrameLayer
    {
        None = 1 << 0,
        APL = 1 << 1,
        DLL = 1 << 2,
        EXTDLL = 1 << 3,
        PHL = 1 << 4
    }
}
