/*
 * Computes a 16-bit checksum over a list of bytes; each implementation chooses the algorithm.
 */
using System.Collections.Generic;

namespace Keystone.Protocol.Dll
{
    internal interface IChecksum
    {
        ushort CalculateChecksum(List<byte> data);
    }
}
