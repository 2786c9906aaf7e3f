using System;
using System.Collections.Generic;
using System.Linq;


namespace Keystone.Utilities
{
    /// <summary>
    /// Static helpers for turning register numbers into byte arrays of trimmed length.
    /// </summary>
    public static class Utils
    {

        /// <summary>
        /// The Int64ToBytes() method is used to convert int64 Registers to byte format
        /// </summary>
        /// <param name="p"><see cref="ulong"/> p</param>
        /// <param name="minLength"><see cref="Int32"/> minLength</param>
        /// <returns>byte[]  return</returns>
        internal static byte[] Int64ToBytes(ulong p, int minLength)
        {
            // BitConverter follows the platform byte order, so on a little-endian host b[0] is the
            // least significant byte.
            byte[] b = BitConverter.GetBytes(p);
            if (unchecked((long)p) < 0) //Specifically constructed for getting KamMap-Data
                b = RemoveLeadingFF(b, minLength);
            else //Specifically constructed for getting KamMap-Data
                b = RemoveLeadingZero(b, minLength);
            return b;
        }

        /// <summary>
        /// The RemoveLeadingFF() method is used to remove the leading value FF from negative currents and temperaures
        /// </summary>
        /// <param name="res">Input physical values as byte[] res</param>
        /// <param name="minLength"><see cref="int"/> minimum length</param>
        /// <returns>output physical values</returns>
        private static byte[] RemoveLeadingFF(byte[] res, int minLength)
        {
            // Arrays no longer than minLength are returned untouched and keep their original byte
            // order.
            if (res.Count() > minLength)
            {
                var newres = new List<byte>();
                newres.AddRange(res);
                // The loop walks down from the top byte and stops at index minLength, so at least
                // minLength bytes always remain.
                for (int i = newres.Count - 1; i > minLength - 1; i--)
                {
                    if (newres[i] == 0xff)
                    {
                        // Only a contiguous run of 0xFF at the high end is removed; the first
                        // other byte ends the trim.
                        newres.RemoveAt(i);
                    }
                    else
                    {
                        break;
                    }
                }
                // After trimming, the order is reversed, so the most significant remaining byte
                // comes first.
                newres.Reverse();
                res = newres.ToArray();
            }
            return res;
        }

        /// <summary>
        /// The RemoveLeadingZero() method is used to remove the leading value 0 from currents, temperaures and pressures
        /// </summary>
        /// <param name="res">Input physical values as byte[] res</param>
        /// <param name="minLength"><see cref="int"/> minimum length</param>
        /// <returns>output physical values</returns>
        private static byte[] RemoveLeadingZero(byte[] res, int minLength)
        {
            if (res.Count() > minLength)
            {
                var newres = new List<byte>();
                newres.AddRange(res);
                // Same walk as RemoveLeadingFF, trimming 0x00 instead; for example, 0x1234 with
                // minLength 1 leaves {0x12, 0x34}.
                for (int i = newres.Count - 1; i > minLength - 1; i--)
                {
                    if (newres[i] == 0x0)
                    {
                        newres.RemoveAt(i);
                    }
                    else
                    {
                        break;
                    }
                }
                // The order is reversed here as well, so the result starts with its most
                // significant byte.
                newres.Reverse();
                res = newres.ToArray();
            }
            return res;
        }


    }
}
