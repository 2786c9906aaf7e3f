/*
 * Flags of an extended status value in revision one: Ack is bit 0 and Timeout is bit 1. Nack is 0,
 * so test it by equality, because HasFlag on a zero value is always true.
 */
using System;

namespace Keystone.Protocol.Dll
{
    [Flags]
    internal enum ExtendedStatusV1
    {
        Nack = 0,
        Ack = 1 << 0,
        Timeout = 1 << 1
    }
}
