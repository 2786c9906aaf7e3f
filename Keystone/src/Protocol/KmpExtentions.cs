using System.Collections.Generic;
using System.Linq;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Registers;
using System;

namespace Keystone.Protocol
{
    /// <summary>
    /// List&lt;byte&gt; converter extention methods used in the Register class
    /// </summary>
    public static class KmpExtentions
    {
        /// <summary>
        /// Converts from list of bytes to unsigned integer
        /// </summary>
        /// <param name="list"></param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <param name="isBigEndian"></param>
        /// <returns></returns>
        public static uint ToUInt(this List<byte> list, int startIndex, bool isBigEndian = true)
        {
            // Big-endian bytes are reversed before BitConverter, which reads little-endian on the
            // usual platforms; 00 00 01 2C gives 300.
            List<byte> arrUints = list.GetRange(startIndex, 4);
            if (isBigEndian) arrUints.Reverse();
            return BitConverter.ToUInt32(arrUints.ToArray(), 0);
        }
        /// <summary>
        /// Converts from list of bytes to integer
        /// </summary>
        /// <param name="list"></param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <param name="isBigEndian"></param>
        /// <returns></returns>
        public static int ToInt(this List<byte> list, int startIndex, bool isBigEndian)
        {
            List<byte> arrUints = list.GetRange(startIndex, 4);
            if (isBigEndian) arrUints.Reverse();
            return BitConverter.ToInt32(arrUints.ToArray(), 0);
        }
        /// <summary>
        /// Converts from list of bytes to a short
        /// </summary>
        /// <param name="list"></param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <param name="isBigEndian"></param>
        /// <returns></returns>
        public static ushort ToUShort(this List<byte> list, int startIndex, bool isBigEndian = true)
        {
            List<byte> arrShorts = list.GetRange(startIndex, 2);
            if (isBigEndian) arrShorts.Reverse();
            return BitConverter.ToUInt16(arrShorts.ToArray(), 0);
        }
        /// <summary>
        /// Converts a float value stored in a list of bytes to a decimal
        /// </summary>
        /// <remarks>First converts from float to double then from double to decimal</remarks>
        /// <param name="list"></param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <param name="isBigEndian"></param>
        /// <returns></returns>
        public static decimal ToSingleToDecimal(this List<byte> list, int startIndex, bool isBigEndian)
        {
            List<byte> arrSingles = list.GetRange(startIndex, 4);
            if (isBigEndian) arrSingles.Reverse();
            // The float is widened to double before the decimal, so a float that is NaN or
            // infinite makes Convert.ToDecimal throw.
            return Convert.ToDecimal(BitConverter.ToSingle(arrSingles.ToArray(), 0));
        }
        /// <summary>
        /// Converts a double value stored in a list of bytes to a decimal
        /// </summary>
        /// <param name="list"></param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <param name="isBigEndian"></param>
        /// <returns></returns>
        public static decimal ToDoubleToDecimal(this List<byte> list, int startIndex, bool isBigEndian)
        {
            List<byte> arrDoubles = list.GetRange(startIndex, 8);
            if (isBigEndian) arrDoubles.Reverse();
            return Convert.ToDecimal(BitConverter.ToDouble(arrDoubles.ToArray(), 0));
        }
        /// <summary>
        /// Converts a section of a list into a register
        /// </summary>
        /// <param name="list">List to convert from</param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <returns>A KmpRegister instance constructed from the given list</returns>
        public static KmpRegister ToRegister(this List<byte> list, int startIndex)
        {
            KmpRegister reg = new KmpRegister();
            reg.RegisterId = list.ToUShort(startIndex, true);
            reg.Unit = list[startIndex + 2];
            reg.Length = list[startIndex + 3];
            reg.SignExponent = list[startIndex + 4];

            // Full form: 2-byte big-endian id, unit, length, sign/exponent, then Length value
            // bytes, 5 + Length in all.
            reg.RegisterValue = list.GetRange(startIndex + 5, reg.Length);
            return reg;
        }
        /// <summary>
        /// Converts a list holding registers one after another in the full form into registers
        /// </summary>
        /// <param name="list">List to convert from</param>
        /// <param name="count">Number of registers to read from the start of the list</param>
        /// <returns>The registers, in the order they appear in the list</returns>
        public static IEnumerable<KmpRegister> ToKmpRegisterCounted(this List<byte> list, byte count)
        {
            var registers = new List<KmpRegister>(count);
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                KmpRegister reg = list.ToRegister(index);
                registers.Add(reg);
                index += 5 + reg.Length;
            }
            return registers;
        }
        /// <summary>
        /// Converts a section of a list into a register
        /// </summary>
        /// <param name="list">List to convert from</param>
        /// <param name="startIndex">Start in the list to convert from</param>
        /// <param name="NumberOfBytes">Length of the register value</param>
        /// <param name="Id">Id of the register</param>
        /// <param name="Unit">Unit of the register value</param>
        /// <param name="SignExp">Sign and exponent of the register value</param>
        /// <returns></returns>
        public static KmpRegister ToRegister(this List<byte> list, int startIndex, byte NumberOfBytes, ushort Id, byte Unit, byte SignExp)
        {
            KmpRegister reg = new KmpRegister();
            reg.RegisterId = Id;
            reg.Unit = Unit;
            reg.SignExponent = SignExp;
            // Bare value form: only the value bytes are read, with the header supplied by the
            // caller.
            reg.RegisterValue = list.GetRange(startIndex, NumberOfBytes);
            reg.Length = NumberOfBytes;
            return reg;
        }
        /// <summary>
        /// Converts a register into a list of bytes
        /// </summary>
        /// <param name="register">The register to convert from</param>
        /// <returns>A list of bytes (the register values) only without Id as it's asserted in the frame parameter</returns>
        public static List<byte> ToList(this KmpRegister register)
        {
            // The id is left out, so the output is unit, length, sign/exponent and value.
            List<byte> list = new List<byte>();
            list.Add(register.Unit);
            list.Add(register.Length);
            list.Add(register.SignExponent);
            list.AddRange(register.RegisterValue);
            return list;
        }

        private static ulong ToUInt64(List<byte> arr, bool BigEndian)
        {
            ulong ret = 0;
            // The list is reversed in place and restored afterwards; it must hold at least 8
            // bytes.
            if (BigEndian) arr.Reverse();
            ret = BitConverter.ToUInt64(arr.ToArray(), 0);

            if (BigEndian) arr.Reverse();
            return ret;
        }
        /// <summary>
        /// Converts a string of hex data in to an Apl frame
        /// </summary>
        /// <param name="hexstring">The string to convert from</param>
        /// <returns>The data as an Apl frame</returns>
        public static AplFrame ToAplFrame(this string hexstring)
        {
            // Takes every pair of characters as one hex byte, so "0A1B" gives 0x0A,0x1B; an odd
            // length throws on the last Substring.
            List<byte> aplList = (from x in Enumerable.Range(0, hexstring.Length) where x % 2 == 0 select Convert.ToByte(hexstring.Substring(x, 2), 16)).ToList();
            AplFrame ret = new AplFrame();
            ret.ToFrame(aplList);
            return ret;
        }
    }
}
