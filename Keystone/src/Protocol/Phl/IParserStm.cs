/*
 * Feeds a parser one byte at a time through HandleEvent. It exposes a byte callback and a
 * CaughtEof flag that callers can read or set, and Reset returns it to its start.
 */
using System;

namespace Keystone.Protocol.Phl
{
    internal interface IParserStm
    {
        void HandleEvent(byte data);

        void Reset();

        Action<byte> callback { get; set; }

        bool CaughtEof { get; set; }
    }
}
