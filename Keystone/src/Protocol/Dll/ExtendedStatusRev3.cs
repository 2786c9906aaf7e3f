/*
 * Flags of an extended status value in revision three: Ack is bit 0 (1) and Access is bit 2 (4),
 * while Nack is 0.
 */
using System;

namespace Keystone.Protocol.Dll
{
    [Flags]
    internal enum ExtendedStatusRev3
    {
        Nack = 0,
        Ack = 1 << 0,
        Access = 1 << 2
    }
}
