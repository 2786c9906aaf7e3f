// Stand-in for the meter's side of the optical-eye link: its own KMP framing, so the simulated meter does not borrow Keystone's.
using System.Collections.Generic;

namespace MeterSimulator
{
    /// <summary>
    /// Physical-layer framing as a meter sees it: requests start with 0x80, replies with 0x40,
    /// both end with 0x0D; inside a frame 80 40 0D 06 1B are sent as 1B and the byte XOR 0xFF.
    /// </summary>
    internal static class KmpWire
    {
        public const byte RequestStart = 0x80;
        public const byte ReplyStart = 0x40;
        public const byte Stop = 0x0D;
        public const byte Escape = 0x1B;
        private static readonly byte[] Reserved = { 0x80, 0x40, 0x0D, 0x06, 0x1B };

        /// <summary>
        /// CRC-16, polynomial 0x1021, initial value 0, most significant bit first.
        /// </summary>
        public static ushort Crc(IEnumerable<byte> data)
        {
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        public static List<byte> WithCrc(List<byte> body)
        {
            ushort crc = Crc(body);
            var framed = new List<byte>(body) { (byte)(crc >> 8), (byte)crc };
            return framed;
        }

        /// <summary>
        /// A reply frame on the wire: 0x40, the stuffed body, 0x0D.
        /// </summary>
        public static byte[] Reply(List<byte> body)
        {
            var wire = new List<byte> { ReplyStart };
            foreach (byte b in body)
            {
                if (System.Array.IndexOf(Reserved, b) >= 0)
                {
                    wire.Add(Escape);
                    wire.Add((byte)(b ^ 0xFF));
                }
                else
                    wire.Add(b);
            }
            wire.Add(Stop);
            return wire.ToArray();
        }

        /// <summary>
        /// Collects request frames byte by byte. Bytes outside a frame (the 0xFF preamble, noise)
        /// are dropped; a new 0x80 restarts the frame.
        /// </summary>
        public class RequestReader
        {
            private List<byte> _body;
            private bool _escaped;

            /// <summary>
            /// Returns the unstuffed body (address or extended header, APL, CRC) when b ends a
            /// frame, else null.
            /// </summary>
            public List<byte> Feed(byte b)
            {
                if (b == RequestStart)
                {
                    _body = new List<byte>();
                    _escaped = false;
                    return null;
                }
                if (_body == null)
                    return null;
                if (_escaped)
                {
                    _body.Add((byte)(b ^ 0xFF));
                    _escaped = false;
                }
                else if (b == Escape)
                    _escaped = true;
                else if (b == Stop)
                {
                    var body = _body;
                    _body = null;
                    return body;
                }
                else
                    _body.Add(b);
                return null;
            }
        }
    }
}
