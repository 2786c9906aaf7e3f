/*
 * Computes a table-driven 16-bit CRC with polynomial 0x1021, starting from zero and taking each
 * byte most significant bit first. The constructor builds the table once per instance, and both
 * CalculateChecksum overloads feed ComputeChecksum.
 */
using System.Collections.Generic;

namespace Keystone.Protocol.Dll
{
    public class CyclicRedundancyCheck: IChecksum
    {
        ushort poly = 0x1021;
        ushort[] table = new ushort[256];
        ushort initialvalue = 0x0000;

        /// <summary>
        /// Each table entry is the CRC remainder of byte i, placed in the high half and run through
        /// eight shift-and-xor steps.
        /// </summary>
        public CyclicRedundancyCheck()
        {
            ushort temp, a;
            for (int i = 0; i < table.Length; ++i)
            {
                temp = 0;
                a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                {
                    if (((temp ^ a) & 0x8000) != 0)
                    {
                        temp = (ushort)((temp << 1) ^ poly);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                    a <<= 1;
                }
                table[i] = temp;
            }
        }

        public ushort ComputeChecksum(byte[] bytes)
        {
            var crc = initialvalue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // The high byte of the running CRC, xored with the next input byte, picks the
                // table entry; the ushort cast drops the bits shifted out.
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }

        public ushort CalculateChecksum(List<byte> frame)
        {
            return ComputeChecksum(frame.ToArray());
        }

        /// <summary>
        /// The value is fed big-endian, so 0x01020304 is checksummed as the bytes [0x01, 0x02,
        /// 0x03, 0x04].
        /// </summary>
        public ushort CalculateChecksum(uint value)
        {
            var bytes = new byte[4];
            bytes[0] = (byte)(value >> 24);
            bytes[1] = (byte)(value >> 16);
            bytes[2] = (byte)(value >> 8);
            bytes[3] = (byte)value;
            return ComputeChecksum(bytes);
        }
    }
}
