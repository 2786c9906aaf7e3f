/*
 * Decodes a register's raw byte list into numbers, dates and text, and supplies unit labels, as
 * extension methods over KmpRegister. ConvertToDecimal is the common base: it pads the bytes to
 * eight, reads them as an unsigned 64-bit value through ToUInt64, and scales the result by the
 * sign and power of ten packed into SignExponent. ConvertToDateTime picks a decoding from the
 * numeric Unit code. Some formats reuse ConvertToDecimal, one delegates to ConvertToDato2, and the
 * rest read the bytes directly. SetDateTimeValue works in the other direction: it parses a string
 * with patterns from RegisterUnitToFormatString and, for some units, replaces RegisterValue with
 * new bytes. GetRegisterFormat and RegisterUnitToFormatString turn the RegisterUnit enum into
 * display labels or date patterns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

namespace Keystone.Utilities.Registers
{
    /// <summary>
    /// Extension methods that decode a register's bytes into decimals, dates or text, and give unit
    /// labels.
    /// </summary>
    public static class KmpRegisterConversion
    {
        /// <summary>
        /// Gives the same decimal-place count that ConvertToDecimal masks out of SignExponent,
        /// without applying the sign or exponent-direction bits; for example, 0xC2 gives 2.
        /// </summary>
        public static byte NoDecimals(this KmpRegister kmpRegister)
        {
            // The low 6 bits of SignExponent hold the number of decimal places, from 0 to 63.
            int x = kmpRegister.SignExponent & 63;
            // The mask keeps the value within 0 to 63, so the cast to byte cannot lose bits.
            return (byte)x;
        }
        /// <summary>
        /// Reads RegisterValue as an unsigned integer of up to 8 bytes, in the byte order given by
        /// BigEndian, then multiplies it by a sign and a power of ten taken from SignExponent. An
        /// empty register becomes 8 zero bytes and so returns 0.
        /// </summary>
        public static decimal ConvertToDecimal(this KmpRegister kmpRegister)
        {
            // More than 8 bytes cannot fit the 64-bit value, so longer registers are rejected.
            if (kmpRegister.RegisterValue.Count > 8)
            {
                throw new ArithmeticException("ToDecimal_MoreThan8Bytes");
            }
            // Zeros fill the 8 slots on the high side: in front of big-endian input, after
            // little-endian input.
            List<byte> tmpList = new List<byte>();
            //Fill in 0's if less than 8 bytes
            for (int i = 0; i < 8 - kmpRegister.RegisterValue.Count; i++)
            {
                tmpList.Add(0);
            }
            //Add actual values
            for (int i = 0; i < kmpRegister.RegisterValue.Count; i++)
            {
                // For big-endian input each byte is appended after the padding; for little-endian
                // input byte i goes to index i, pushing the padding right. For example, big-endian
                // {0x30, 0x39} becomes six zeros then 0x30 0x39, while little-endian {0x39, 0x30}
                // becomes 0x39 0x30 then six zeros, and on a little-endian host both read as
                // 12345.
                tmpList.Insert(kmpRegister.BigEndian ? tmpList.Count : i, kmpRegister.RegisterValue[i]);
            }
            // The list holds exactly 8 bytes at this point, which is what BitConverter.ToUInt64
            // inside ToUInt64 needs.
            ulong value = ToUInt64(tmpList, kmpRegister.BigEndian);
            // Same 6-bit mask as NoDecimals; bits 6 and 7 are tested separately in the next
            // statement.
            int noDecimals = kmpRegister.SignExponent & 63;
            // Bit 7 of SignExponent flips the sign and bit 6 makes the exponent negative. For
            // example, 0x42 with value 12345 gives 12345 x 10^-2 = 123.45, and 0xC1 with value 5
            // gives -0.5.
            return (decimal)value * (decimal)(Math.Pow(-1, Convert.ToInt16(new BitArray(new byte[] { kmpRegister.SignExponent }).Get(7))) * Math.Pow(10, Math.Pow(-1, Convert.ToInt16(new BitArray(new byte[] { kmpRegister.SignExponent }).Get(6))) * (noDecimals)));
        }

        /// <summary>
        /// Turns exactly 8 bytes into a ulong with BitConverter, which reads in the host's byte
        /// order. For big-endian data the caller's list is reversed in place, read, and then
        /// reversed back, so it is restored on return but altered while the call runs.
        /// </summary>
        private static ulong ToUInt64(List<byte> arr, bool BigEndian)
        {
            ulong tmp = 0;
            //if BigEndian we need to turn the list
            if (BigEndian)
                arr.Reverse();
            // BitConverter.ToUInt64 reads bytes 0 to 7 and throws ArgumentException if the array
            // is shorter. On a little-endian host the earlier reverse puts the least significant
            // byte first, as it expects.
            tmp = BitConverter.ToUInt64(arr.ToArray(), 0);
            // The second reverse undoes the first, because the list belongs to the caller.
            if (BigEndian)
                arr.Reverse();
            return tmp;
        }

        /// <summary>
        /// Chooses the decoding from the raw Unit byte code rather than the RegisterUnit enum.
        /// Formats read through ConvertToDecimal apply SignExponent scaling before their digits are
        /// split. The clock and Date3 formats read the bytes directly and ignore SignExponent.
        /// </summary>
        public static DateTime ConvertToDateTime(this KmpRegister kmpRegister)
        {
            // Only units that RegisterType maps to DateTime are accepted; the fallback result is
            // 2000-01-01.
            if (kmpRegister.RegisterType != RegisterType.DateTime)
                throw new ArgumentException("Register is not a DateTime value");
            // The seconds case adds to this date, so it also serves as the starting point for that
            // format.
            DateTime dt = new DateTime(2000, 01, 01);
            switch (kmpRegister.Unit)
            {
                case 48: //Date1 (yyMMdd)
                    // Convert.ToInt32 rounds the scaled decimal to the nearest integer, so a
                    // register with decimal places is rounded before its digits are split.
                    int dec = Convert.ToInt32(kmpRegister.ConvertToDecimal());
                    // A value of 240315 gives 2024-03-15; a zero value, month or day keeps the
                    // 2000-01-01 default.
                    int h = 2000 + dec / 10000;
                    int m = ((dec % 10000) / 100);
                    int s = (dec % 100);
                    // A month above 12, or a day past the month's end, passes this check and makes
                    // the DateTime constructor throw ArgumentOutOfRangeException.
                    if ((dec != 0) && (m > 0) && (s > 0))
                    {
                        dt = new DateTime(h, m, s);
                    }
                    break;
                case 47: //Clock (HHmmss)
                    // A copy is reversed, so the register keeps its bytes.
                    List<byte> tmpbyte = new List<byte>(kmpRegister.RegisterValue);
                    tmpbyte.Reverse();
                    // BitConverter.ToInt32 needs at least 4 bytes and reads the first 4 of the
                    // reversed copy. On a little-endian host that means the register's last 4
                    // bytes taken big-endian; for example, {0x00, 0x01, 0xE2, 0x40} is 123456.
                    int i = (BitConverter.ToInt32(tmpbyte.ToArray(), 0));
                    // For 123456 the three splits give 12, 34 and 56; nothing here limits a field,
                    // so each can reach 99.
                    int month = ((i / 10000) % 100);
                    int day = ((i / 100) % 100);
                    int year = (i) % 100;
                    // The three two-digit fields become the hours, minutes and seconds of a
                    // TimeSpan added to DateTime's zero date.
                    dt = new DateTime().Add(new TimeSpan(month, day, year));
                    break;
                case 50: //Date3 (MMdd)
                    List<byte> tmpbyteD3 = new List<byte>(kmpRegister.RegisterValue);
                    tmpbyteD3.Reverse();
                    // Needs at least 2 bytes; {0x04, 0xB3} reads as 1203, which is month 12, day
                    // 3. A first byte of 0x80 or more gives a negative short, so the month is
                    // negative and the DateTime constructor throws.
                    short m1 = BitConverter.ToInt16(tmpbyteD3.ToArray(), 0);
                    int mo2 = ((m1 / 100) % 100);
                    // Unlike the Date1 case, a zero month or day is not screened, so it reaches
                    // the constructor and throws.
                    int d3 = (m1 % 100);
                    // The year is fixed at 1, because this format carries only a month and a day.
                    dt = new DateTime(1,mo2, d3);
                    break;
                case 49: //Date2 (yyyyMMdd)
                    // Delegates to ConvertToDato2, which checks RegisterUnit rather than Unit and
                    // requires exactly 4 bytes, so its ArgumentException or
                    // ArgumentOutOfRangeException can surface from here.
                    dt = ConvertToDato2(kmpRegister);
                    break;
                case 51: //RTC
                    throw new NotImplementedException();
                case 52: //Hours
                    throw new NotImplementedException();
                case 53: //Days
                    throw new NotImplementedException();
                case 62: //RTCQ
                    throw new NotImplementedException();
                case 76: //Datetime (yyMMddhhmm)
                    throw new NotImplementedException();
                case 79: //KamDateTime (ssmmhhDDMMyy)
                    // This is the register's own list, not a copy; the case only reads it.
                    List<byte> tmp = kmpRegister.RegisterValue;
                    // With fewer than 6 bytes the 2000-01-01 default is returned.
                    if (tmp.Count < 6) break;
                    // Byte 0 is seconds and byte 5 is the year offset from 2000; for example,
                    // {0,30,12,15,3,24} gives 2024-03-15 12:30:00.
                    int year1 = 2000 + tmp[5];
                    int month1 = tmp[4];
                    int day1 = tmp[3];
                    int hour = tmp[2];
                    int minute = tmp[1];
                    int second = tmp[0];
                    // A zero month or day keeps the default rather than throwing.
                    if ((month1 > 0) && (day1 > 0))
                    {
                        // An hour above 23, a minute or second above 59, or a day past the month's
                        // end makes this constructor throw ArgumentOutOfRangeException.
                        dt = new DateTime(year1, month1, day1, hour, minute, second);
                    }
                    break;
                case 72: //seconds
                    // Convert.ToUInt64 rounds the scaled decimal and throws OverflowException when
                    // the result rounds below zero.
                    UInt64 s2 = Convert.ToUInt64(kmpRegister.ConvertToDecimal());
                    // The count is reduced modulo 2^32 before being added to 2000-01-01; for
                    // example, 86400 gives 2000-01-02.
                    s2 = s2 % 4294967296;
                    // The largest count left after the modulo, 2^32 - 1 seconds, is about 136
                    // years, so the sum stays inside DateTime's range.
                    dt = dt.AddSeconds(s2);
                    break;
                default:
                    throw new NotImplementedException();
            }
            return dt;
        }



        /// <summary>
        /// Uses the same MMdd decoding as the Date3 case of ConvertToDateTime, but first checks the
        /// RegisterUnit enum and the byte count, so a mismatched register throws instead of having
        /// its bytes read anyway.
        /// </summary>
        public static DateTime ConvertToDato3(this KmpRegister register)
        {
            if (register.RegisterUnit != RegisterUnit.dato3)
                throw new ArgumentException("Register is not a dato3 register");
            // Exactly 2 bytes, read big-endian; for example, 0x04 0xD3 = 1235 gives month 12, day
            // 35 before DateTime validates them.
            if (register.RegisterValue.Count != 2)
                throw new ArgumentOutOfRangeException("Register is either too long or too short");
            // A copy is reversed, so the register keeps its bytes.
            List<byte> tmpbyteD3 = new List<byte>(register.RegisterValue);
            tmpbyteD3.Reverse();
            // A first byte of 0x80 or more makes the short negative, and the negative month then
            // makes the DateTime constructor throw.
            short m1 = BitConverter.ToInt16(tmpbyteD3.ToArray(), 0);
            int mo2 = ((m1 / 100) % 100);
            int d3 = (m1 % 100);
            // A zero month or day also throws here, because nothing screens them as the Date1 case
            // does.
            return new DateTime(1, mo2, d3);
        }

        /// <summary>
        /// Reads a yyyyMMdd number held in four big-endian bytes; for example, {0x01, 0x34, 0xD7,
        /// 0xBB} is 20240315, giving 2024-03-15.
        /// </summary>
        public static DateTime ConvertToDato2(this KmpRegister register)
        {
            if (register.RegisterUnit != RegisterUnit.dato2)
                throw new ArgumentException("Register is not a dato2 register");
            // Exactly 4 bytes are required; a copy of them is reversed before being read as a
            // 32-bit integer.
            if (register.RegisterValue.Count != 4)
                throw new ArgumentOutOfRangeException("Register is either too long or too short");
            List<byte> tmpbyteD3 = new List<byte>(register.RegisterValue);
            tmpbyteD3.Reverse();
            // After the reverse, BitConverter on a little-endian host sees the least significant
            // byte first, which matches the big-endian register.
            int i = (BitConverter.ToInt32(tmpbyteD3.ToArray(), 0));
            // The modulo keeps four year digits; a zero or out-of-range month or day makes the
            // constructor below throw.
            int year = ((i / 10000) % 10000);
            int month = ((i / 100) % 100);
            int day = (i % 100);
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Builds the text one byte per character, so an empty register gives an empty string.
        /// </summary>
        public static string ConvertToString(this KmpRegister kmpRegister)
        {
            if (kmpRegister.RegisterType != RegisterType.String)
                throw new ArgumentException("Register is not a string");
            string tmp = "";
            for (int i = 0; i < kmpRegister.RegisterValue.Count; i++)
            {
                // Zero bytes are skipped, so padding anywhere in the value is dropped rather than
                // ending the string.
                if (kmpRegister.RegisterValue[i] != 0)
                {
                    // Convert.ToChar maps each byte to the UTF-16 character with the same code, so
                    // bytes 0x80 to 0xFF become Latin-1 characters and multi-byte encodings such
                    // as UTF-8 are not decoded.
                    tmp = tmp + Convert.ToChar(kmpRegister.RegisterValue[i]);
                }
            }
            return tmp;
        }

        /// <summary>
        /// Writes the parsed date back as bytes only for dato1 and KamDateTime; the other supported
        /// units are parsed and checked but leave RegisterValue unchanged.
        /// </summary>
        public static void SetDateTimeValue(this KmpRegister kmpRegister, string dateTimeString)
        {
            // A string that does not match makes ParseExact or Parse throw FormatException before
            // RegisterValue is touched.
            DateTime dt = DateTime.MinValue;
            List<byte> bytes = new List<byte>();
            // Cases select by the raw Unit code, but their ParseExact patterns come from
            // RegisterUnitToFormatString by enum value, so each code and its pattern must describe
            // the same format.
            switch (kmpRegister.Unit)
            {
                case 48: //Date1 (yyMMdd)
                    // The dato1 pattern is yy/MM/dd, so input looks like 24/03/15; the invariant
                    // culture fixes the date separator as a slash.
                    dt = DateTime.ParseExact(dateTimeString, RegisterUnitToFormatString(RegisterUnit.dato1), CultureInfo.InvariantCulture);
                    // Stored as the number yyMMdd, big-endian, as ConvertToDateTime reads it; for
                    // example, 2024-03-15 gives 240315.
                    int yyMMdd = (dt.Year - 2000) * 10000 + dt.Month * 100 + dt.Day;
                    // Three bytes, most significant first: 240315 is 0x03AABB, stored as {0x03,
                    // 0xAA, 0xBB}. The largest value, 991231, still fits in 3 bytes.
                    bytes.Add((byte)(yyMMdd >> 16));
                    bytes.Add((byte)(yyMMdd >> 8));
                    bytes.Add((byte)yyMMdd);
                    // The list is replaced rather than edited. SignExponent and BigEndian are left
                    // as they were, so ConvertToDateTime reads 240315 back only when the register
                    // is big-endian and SignExponent applies no scaling or sign.
                    kmpRegister.RegisterValue = bytes;
                    break;
                case 47: //Clock (HHmmss)
                    dt = DateTime.ParseExact(dateTimeString, RegisterUnitToFormatString(RegisterUnit.clock), CultureInfo.InvariantCulture);
                    break;
                case 50: //Date3 (MMdd)
                    dt = DateTime.ParseExact(dateTimeString, RegisterUnitToFormatString(RegisterUnit.dato3), CultureInfo.InvariantCulture);
                    break;
                case 49: //Date2 (yyyyMMdd)
                    dt = DateTime.ParseExact(dateTimeString, RegisterUnitToFormatString(RegisterUnit.dato2), CultureInfo.InvariantCulture);
                    break;
                case 51: //RTC
                    throw new NotImplementedException();
                case 52: //Hours
                    throw new NotImplementedException();
                case 53: //Days
                    throw new NotImplementedException();
                case 62: //RTCQ
                    throw new NotImplementedException();
                case 76: //Datetime (yyMMddhhmm)
                    throw new NotImplementedException();
                case 79: //KamDateTime (ssmmhhDDMMyy)
                    // The string is parsed with the current culture, unlike the ParseExact cases
                    // above.
                    dt = DateTime.Parse(dateTimeString);
                    // The byte order matches what ConvertToDateTime reads: seconds first and year
                    // offset last.
                    bytes.Add((byte)dt.Second);
                    bytes.Add((byte)dt.Minute);
                    bytes.Add((byte)dt.Hour);
                    bytes.Add((byte)dt.Day);
                    bytes.Add((byte)dt.Month);
                    // The year offset fits in a byte only for years 2000 to 2255;
                    // ConvertToDateTime adds 2000 back when it reads byte 5.
                    bytes.Add((byte)(dt.Year - 2000));
                    kmpRegister.RegisterValue = bytes;
                    break;
                case 72: //seconds
                    throw new NotImplementedException();
                default:
                    throw new NotImplementedException();
            }
        }


        public static KmpRegister ConvertToKmpRegister(this DateTime dt, RegisterUnit registerUnit)
        {
            switch (registerUnit)
            {
                case RegisterUnit.clock:
                case RegisterUnit.dato1:
                case RegisterUnit.dato2:
                case RegisterUnit.dato3:
                case RegisterUnit.h:
                case RegisterUnit.Minutes:
                case RegisterUnit.Seconds:
                case RegisterUnit.mSeconds:
                case RegisterUnit.Days:
                case RegisterUnit.RTCQ:
                case RegisterUnit.Datetime:
                case RegisterUnit.KamDateTime:
                case RegisterUnit.TimeHHMM:
                case RegisterUnit.Time_HCW:
                    throw new NotImplementedException();
                default:
                    throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Gives the display label for the register's unit; unknown codes get NoUnit's empty label,
        /// since RegisterUnit maps them there.
        /// </summary>
        public static string GetRegisterFormat(this KmpRegister register)
        {
            // Switches on the RegisterUnit enum, not on the raw Unit code that the date
            // conversions use.
            switch (register.RegisterUnit)
            {
                case RegisterUnit.NoUnit:
                    return "";
                case RegisterUnit.Wh:
                    return "Wh";
                case RegisterUnit.kWh:
                    return "kWh";
                case RegisterUnit.MWh:
                    return "MWh";
                case RegisterUnit.GWh:
                    return "GWh";
                case RegisterUnit.J:
                    return "J";
                case RegisterUnit.kJ:
                    return "kJ";
                case RegisterUnit.MJ:
                    return "MJ";
                case RegisterUnit.GJ:
                    return "GJ";
                case RegisterUnit.Cal:
                    return "cal";
                case RegisterUnit.kCal:
                    return "kcal";
                case RegisterUnit.MCal:
                    return "Mcal";
                case RegisterUnit.GCal:
                    return "Gcal";
                case RegisterUnit.varh:
                    return "varh";
                case RegisterUnit.kvarh:
                    return "kvarh";
                case RegisterUnit.Mvarh:
                    return "Mvarh";
                case RegisterUnit.Gvarh:
                    return "Gvarh";
                case RegisterUnit.VAh:
                    return "VAh";
                case RegisterUnit.kVAh:
                    return "kVAh";
                case RegisterUnit.MVAh:
                    return "MVAh";
                case RegisterUnit.GVAh:
                    return "GVAh";
                case RegisterUnit.W:
                    return "W";
                case RegisterUnit.kW:
                    return "kW";
                case RegisterUnit.MW:
                    return "MW";
                case RegisterUnit.GW:
                    return "GW";
                case RegisterUnit.var:
                    return "var";
                case RegisterUnit.kvar:
                    return "kvar";
                case RegisterUnit.Mvar:
                    return "Mvar";
                case RegisterUnit.Gvar:
                    return "Gvar";
                case RegisterUnit.VA:
                    return "VA";
                case RegisterUnit.kVA:
                    return "kVA";
                case RegisterUnit.MVA:
                    return "MVA";
                case RegisterUnit.GVA:
                    return "GVA";
                case RegisterUnit.V:
                    return "V";
                case RegisterUnit.A:
                    return "A";
                case RegisterUnit.kV:
                    return "kV";
                case RegisterUnit.kA:
                    return "kA";
                case RegisterUnit.C:
                    return "C";
                case RegisterUnit.K:
                    return "K";
                case RegisterUnit.l:
                    return "l";
                case RegisterUnit.m3:
                    return "m3";
                case RegisterUnit.lh:
                    return "l/h";
                case RegisterUnit.m3h:
                    return "m3/h";
                case RegisterUnit.m3xC:
                    return "m3xC";
                case RegisterUnit.ton:
                    return "ton";
                case RegisterUnit.tonh:
                    return "ton/h";
                case RegisterUnit.h:
                    return "h";
                // Date and time units return a date pattern instead of a unit label.
                case RegisterUnit.clock: //Internal
                    return "HH:mm:ss";
                case RegisterUnit.dato1: //Internal
                    return "yy/MM/dd";
                case RegisterUnit.dato2: //Internal
                    return "yyyy/mm/dd";
                case RegisterUnit.dato3: //Internal
                    return "MM/dd";
                case RegisterUnit.number:
                    return "#";
                case RegisterUnit.bar:
                    return "bar";
                // Several units, including RTC, ASCII, Bitfield and the IP address units, return
                // the same empty string as NoUnit, so an empty label does not identify the unit.
                case RegisterUnit.RTC:
                    return "";
                case RegisterUnit.ASCII:
                    return "";
                // The x10 units return a label that names the factor; the value itself is not
                // multiplied here.
                case RegisterUnit.m3x10:
                    return "m3 x 10";
                case RegisterUnit.tonx10:
                    return "ton x 10";
                case RegisterUnit.GJx10:
                    return "GJ x 10";
                case RegisterUnit.Minutes:
                    return "minutes";
                case RegisterUnit.Bitfield:
                    return "";
                case RegisterUnit.Seconds:
                    return "s";
                case RegisterUnit.mSeconds:
                    return "ms";
                case RegisterUnit.Days:
                    return "days";
                case RegisterUnit.RTCQ:
                    return "";
                case RegisterUnit.Datetime:
                    return "yy.MM.dd hh:mm";
                case RegisterUnit.impL:
                    return "imp/l";
                case RegisterUnit.Limp:
                    return "l/imp";
                case RegisterUnit.Hz:
                    return "Hz";
                case RegisterUnit.Degree:
                    return "Degree";
                case RegisterUnit.Precent:
                    return "%";
                case RegisterUnit.USgal:
                    return "USgal";
                case RegisterUnit.USgalmin:
                    return "USgal/min";
                case RegisterUnit.KamDateTime:
                    return "";
                case RegisterUnit.IPv4:
                    return "";
                case RegisterUnit.IPv6:
                    return "";
                case RegisterUnit.ft3:
                    return "ft3";
                case RegisterUnit.TimeHHMM:
                    return "hh:mm";
                case RegisterUnit.degF:
                    return "F";
                case RegisterUnit.mA:
                    return "mA";
                case RegisterUnit.Time_HCW:
                    return "";
                case RegisterUnit.m3_imp:
                    return "m3/imp";
                case RegisterUnit.Wh_imp:
                    return "Wh/imp";
                case RegisterUnit.kWh_imp:
                    return "kWh/imp";
                // Reached only for a RegisterUnit value with no case above, and it differs from
                // NoUnit's empty label.
                default:
                    return "No Info";
            }
        }


        /// <summary>
        /// Keeps the same mapping as GetRegisterFormat, and SetDateTimeValue uses these patterns
        /// for ParseExact, so a change here changes which input strings are accepted.
        /// </summary>
        public static string RegisterUnitToFormatString(RegisterUnit registerUnit)
        {
            // Neither switch calls the other, so an edit meant for both lists must be copied by
            // hand to keep them matching.
            switch (registerUnit)
            {
                case RegisterUnit.NoUnit:
                    return "";
                case RegisterUnit.Wh:
                    return "Wh";
                case RegisterUnit.kWh:
                    return "kWh";
                case RegisterUnit.MWh:
                    return "MWh";
                case RegisterUnit.GWh:
                    return "GWh";
                case RegisterUnit.J:
                    return "J";
                case RegisterUnit.kJ:
                    return "kJ";
                case RegisterUnit.MJ:
                    return "MJ";
                case RegisterUnit.GJ:
                    return "GJ";
                case RegisterUnit.Cal:
                    return "cal";
                case RegisterUnit.kCal:
                    return "kcal";
                case RegisterUnit.MCal:
                    return "Mcal";
                case RegisterUnit.GCal:
                    return "Gcal";
                case RegisterUnit.varh:
                    return "varh";
                case RegisterUnit.kvarh:
                    return "kvarh";
                case RegisterUnit.Mvarh:
                    return "Mvarh";
                case RegisterUnit.Gvarh:
                    return "Gvarh";
                case RegisterUnit.VAh:
                    return "VAh";
                case RegisterUnit.kVAh:
                    return "kVAh";
                case RegisterUnit.MVAh:
                    return "MVAh";
                case RegisterUnit.GVAh:
                    return "GVAh";
                case RegisterUnit.W:
                    return "W";
                case RegisterUnit.kW:
                    return "kW";
                case RegisterUnit.MW:
                    return "MW";
                case RegisterUnit.GW:
                    return "GW";
                case RegisterUnit.var:
                    return "var";
                case RegisterUnit.kvar:
                    return "kvar";
                case RegisterUnit.Mvar:
                    return "Mvar";
                case RegisterUnit.Gvar:
                    return "Gvar";
                case RegisterUnit.VA:
                    return "VA";
                case RegisterUnit.kVA:
                    return "kVA";
                case RegisterUnit.MVA:
                    return "MVA";
                case RegisterUnit.GVA:
                    return "GVA";
                case RegisterUnit.V:
                    return "V";
                case RegisterUnit.A:
                    return "A";
                case RegisterUnit.kV:
                    return "kV";
                case RegisterUnit.kA:
                    return "kA";
                case RegisterUnit.C:
                    return "C";
                case RegisterUnit.K:
                    return "K";
                case RegisterUnit.l:
                    return "l";
                case RegisterUnit.m3:
                    return "m3";
                case RegisterUnit.lh:
                    return "l/h";
                case RegisterUnit.m3h:
                    return "m3/h";
                case RegisterUnit.m3xC:
                    return "m3xC";
                case RegisterUnit.ton:
                    return "ton";
                case RegisterUnit.tonh:
                    return "ton/h";
                case RegisterUnit.h:
                    return "h";
                // SetDateTimeValue parses clock input with this pattern: 24-hour HH with colons,
                // such as 12:34:56.
                case RegisterUnit.clock: //Internal
                    return "HH:mm:ss";
                // With ParseExact, the yy field becomes a four-digit year through the calendar's
                // two-digit-year rule, and SetDateTimeValue then subtracts 2000 from it.
                case RegisterUnit.dato1: //Internal
                    return "yy/MM/dd";
                case RegisterUnit.dato2: //Internal
                    return "yyyy/mm/dd";
                // The pattern has no year, so ParseExact fills in the current year;
                // SetDateTimeValue does not store the result.
                case RegisterUnit.dato3: //Internal
                    return "MM/dd";
                case RegisterUnit.number:
                    return "#";
                case RegisterUnit.bar:
                    return "bar";
                case RegisterUnit.RTC:
                    return "";
                case RegisterUnit.ASCII:
                    return "";
                case RegisterUnit.m3x10:
                    return "m3 x 10";
                case RegisterUnit.tonx10:
                    return "ton x 10";
                case RegisterUnit.GJx10:
                    return "GJ x 10";
                case RegisterUnit.Minutes:
                    return "minutes";
                case RegisterUnit.Bitfield:
                    return "";
                case RegisterUnit.Seconds:
                    return "s";
                case RegisterUnit.mSeconds:
                    return "ms";
                case RegisterUnit.Days:
                    return "days";
                case RegisterUnit.RTCQ:
                    return "";
                case RegisterUnit.Datetime:
                    return "yy.MM.dd hh:mm";
                case RegisterUnit.impL:
                    return "imp/l";
                case RegisterUnit.Limp:
                    return "l/imp";
                case RegisterUnit.Hz:
                    return "Hz";
                case RegisterUnit.Degree:
                    return "Degree";
                case RegisterUnit.Precent:
                    return "%";
                case RegisterUnit.USgal:
                    return "USgal";
                case RegisterUnit.USgalmin:
                    return "USgal/min";
                case RegisterUnit.KamDateTime:
                    return "";
                case RegisterUnit.IPv4:
                    return "";
                case RegisterUnit.IPv6:
                    return "";
                case RegisterUnit.ft3:
                    return "ft3";
                case RegisterUnit.TimeHHMM:
                    return "hh:mm";
                case RegisterUnit.degF:
                    return "F";
                case RegisterUnit.mA:
                    return "mA";
                case RegisterUnit.Time_HCW:
                    return "";
                case RegisterUnit.m3_imp:
                    return "m3/imp";
                case RegisterUnit.Wh_imp:
                    return "Wh/imp";
                case RegisterUnit.kWh_imp:
                    return "kWh/imp";
                default:
                    return "No Info";
            }
        }
    }
}
