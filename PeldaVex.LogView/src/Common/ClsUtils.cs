/*
 * Converts raw meter register readings and numeric status codes into values and text that a log
 * viewer can show. GetRegisterValue turns a decimal reading into a signed number, a scaled flow
 * value or a DateTime, depending on the register type and unit byte. The flow path reads the
 * static TypeNoMc31 string, so that field has to be set before flow values are converted. Most
 * public string methods parse the first space-separated token of their input as a number and use 0
 * when parsing fails. They pass that number to a private overload of the same name, which builds a
 * comma-separated list of labels, mostly localized ones from Resources. The public method then
 * prints the number, usually zero-padded, followed by " - " and the labels when there are any.
 */
using System;
using System.Text;
using Metertool.Localization;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Every member is static. The only state is TypeNoMc31, which each call to FixErrorInFlowValue
    /// reads. A type number assigned for one meter therefore stays in force for every later flow
    /// conversion in the process until some caller changes it.
    /// </summary>
    public class clsUtils
    {
        /// <summary>
        /// Wraps the unit label in square brackets for display, so unit 2 gives "[kWh]". A unit
        /// code with no label, such as 0 or any value that falls to the default case, gives an
        /// empty string with no brackets, so callers can append the result without checking it
        /// first.
        /// </summary>
        public static string UnitsToString(byte nUnit)
        {
            string strUnit = UnitsForRegisters(nUnit);
            // The bracket step is skipped for an empty label so that a unitless value does not
            // show "[]".
            if (strUnit != "")
            {
                strUnit = "[" + strUnit + "]";
            }
            return strUnit;
        }

        /// <summary>
        /// Maps the unit byte of a register to its label text. Besides code 0, several listed codes
        /// such as 48, 49, 72 to 74 and 79 also return an empty string. Every value not listed,
        /// that is 85 to 90 and 92 to 255, lands in the default case. An empty result therefore
        /// does not by itself mean the code was 0.
        /// </summary>
        private static string UnitsForRegisters(byte nUnit)
        {
            switch (nUnit)
            {
                // Code 0 has no label, so UnitsToString returns an empty string for it rather than
                // empty brackets.
                case 0:
                    return "";
                case 1:
                    return "Wh";
                case 2:
                    return "kWh";
                case 3:
                    return "MWh";
                case 4:
                    return "GWh";
                case 5:
                    return "J";
                case 6:
                    return "kJ";
                case 7:
                    return "MJ";
                case 8:
                    return "GJ";
                case 9:
                    return "cal";
                case 10:
                    return "kcal";
                case 11:
                    return "Mcal";
                case 12:
                    return "Gcal";
                case 13:
                    return "varh";
                case 14:
                    return "kvarh";
                case 15:
                    return "Mvarh";
                case 16:
                    return "Gvarh";
                case 17:
                    return "VAh";
                case 18:
                    return "kVAh";
                case 19:
                    return "MVAh";
                case 20:
                    return "GVAh";
                case 21:
                    return "W";
                case 22:
                    return "kW";
                case 23:
                    return "MW";
                case 24:
                    return "GW";
                case 25:
                    return "var";
                case 26:
                    return "kvar";
                case 27:
                    return "Mvar";
                case 28:
                    return "Gvar";
                case 29:
                    return "VA";
                case 30:
                    return "kVA";
                case 31:
                    return "MVA";
                case 32:
                    return "GVA";
                case 33:
                    return "V";
                case 34:
                    return "A";
                case 35:
                    return "kV";
                case 36:
                    return "kA";
                case 37:
                    return "C";
                case 38:
                    return "K";
                case 39:
                    return "l";
                case 40:
                    return "m3";
                case 41:
                    return "l/h";
                case 42:
                    return "m3/h";
                case 43:
                    return "m3xC";
                case 44:
                    return "ton";
                case 45:
                    return "ton/h";
                case 46:
                    return "h";
                // Codes 47 and 50 return a display pattern rather than a physical unit.
                // UnitsToString still wraps it, giving "[hh:mm:ss]" or "[mm:dd]".
                case 47:
                    return "hh:mm:ss";
                case 48:
                    return "";
                case 49:
                    return "";
                case 50:
                    return "mm:dd";
                case 51:
                    return "";
                case 52:
                    return "bar";
                case 53:
                    return "";
                case 54:
                    return "";
                // Codes 55 to 57 carry a factor of ten in the label text itself. Nothing in this
                // class scales the reading for these units; only the label shows the factor.
                case 55:
                    return "m3 x 10";
                case 56:
                    return "ton x 10";
                case 57:
                    return "GJ x 10";
                case 58:
                    return "minutes";
                case 59:
                    return "";
                case 60:
                    return "s";
                case 61:
                    return "ms";
                case 62:
                    return "days";
                case 63:
                    return "";
                case 64:
                    return "";
                case 65:
                    return "imp/l";
                case 66:
                    return "l/imp";
                case 67:
                    return "Hz";
                case 68:
                    return "Degree";
                case 69:
                    return "%";
                case 70:
                    return "USgal";
                case 71:
                    return "USgal/min";
                case 72:
                    return "";
                // Codes 72 and 79 have no label here, but GetRegisterValue uses the same unit byte
                // to choose how a date-time register is decoded. A label change here therefore
                // does not affect how those registers are decoded.
                case 73:
                    return "";
                case 74:
                    return "";
                case 75:
                    return "ft3";
                case 76:
                    return "";
                case 77:
                    return "F";
                case 78:
                    return "mA";
                case 79:
                    return "";
                case 80:
                    return "m3/imp";
                case 81:
                    return "Wh/imp";
                case 82:
                    return "kWh/imp";
                case 83:
                    return "ImpGal";
                case 84:
                    return "ImpGal/min";
                // Code 91 is the only entry above 84. The codes between 85 and 90 fall through to
                // the default case and get an empty label.
                case 91:
                    return "mAh";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Converts a raw decimal register reading into the object the viewer stores for it.
        /// RegisterType chooses the conversion, and for date-time registers the Unit byte chooses
        /// the encoding. The result is a boxed decimal for numeric, string, temperature and flow
        /// types, and a DateTime for the date-time type. It is null for any register type without a
        /// case below, so callers must be ready for null.
        /// </summary>
        public static object GetRegisterValue(decimal registerValue, byte Unit, ClsRegister.EnumRegisterType RegisterType)
        {
            // Starting from null means that a register type not handled in the switch comes back
            // as null rather than as the raw reading.
            object result = null;

            // RegisterType alone selects the branch. Unit is consulted only inside the date-time
            // branch and is ignored by every other branch.
            switch (RegisterType)
            {
                // Decimal and both string types return the reading unchanged. No scaling and no
                // conversion to text happens here, so the caller still receives a decimal even for
                // the string register types.
                case ClsRegister.EnumRegisterType.IsDecimal:
                case ClsRegister.EnumRegisterType.IsString:
                case ClsRegister.EnumRegisterType.IsStringAscii:

                    result = registerValue;
                    break;

                case ClsRegister.EnumRegisterType.IsDateTime:

                    // Each date-time path starts from midnight on the first day of 2000 and then
                    // either adds to it or replaces it. When decoding throws inside a try block,
                    // or the reading is zero, the caller receives this base date rather than null.
                    DateTime date = new DateTime(2000, 1, 1);
                    switch (Unit)
                    {
                        // Unit 72 treats the reading as a count of whole seconds after the base
                        // date. Convert.ToUInt64 rounds a fractional decimal to the nearest
                        // integer before counting.
                        case 72:
                            UInt64 unixTime = Convert.ToUInt64(registerValue);
                            // The modulo keeps only the low 32 bits of the count. A reading of
                            // 4294967356, which is 2^32 + 60, wraps to 60 and gives one minute
                            // past the base date. Readings below 2^32 pass unchanged, so 86400
                            // gives exactly one day after the base date.
                            unixTime = unixTime % ((UInt64)uint.MaxValue + 1);
                            date = date.AddSeconds(unixTime);
                            break;
                        case 79: // iq2_022
                            UInt64 dateTimeValue = Convert.ToUInt64(registerValue);
                            // A zero reading skips the byte decode and keeps the base date, so an
                            // unset register shows the base date instead of raising an error.
                            if (dateTimeValue != 0)
                            {
                                try
                                {
                                    // BitConverter.GetBytes follows the machine's byte order. On a
                                    // little-endian machine, element 0 is the lowest-order byte.
                                    // From low to high the layout is: second, minute, hour, day,
                                    // month, year offset from 2000, then an extra minute count in
                                    // byte 6; byte 7 is not read. Example: 0x010203040506 decodes
                                    // to year 2001, month 2, day 3, 04:05:06.
                                    byte[] valuesBytes = BitConverter.GetBytes(dateTimeValue);
                                    int year = 2000 + valuesBytes[5];
                                    int month = valuesBytes[4];
                                    int day = valuesBytes[3];
                                    int hour = valuesBytes[2];
                                    int minute = valuesBytes[1];
                                    int second = valuesBytes[0];


                                    // The sum test requires at least one of the six date bytes to
                                    // be non-zero. A reading whose only set bytes are 6 or 7 keeps
                                    // the base date instead of reaching the DateTime constructor
                                    // with month 0 and day 0.
                                    if (valuesBytes[5] + valuesBytes[4] + valuesBytes[3] + valuesBytes[2] + valuesBytes[1] + valuesBytes[0] != 0)
                                    {
                                        // An out-of-range field, such as month 13 or hour 24,
                                        // makes the constructor throw; the empty catch swallows
                                        // the exception and the base date is kept. When
                                        // construction succeeds, byte 6 is added as whole minutes.
                                        // A value of 90 there moves the time on by one hour and
                                        // thirty minutes and can roll over into the next day.
                                        date = new DateTime(year, month, day, hour, minute, second);
                                        //Seconds are already loaded by the line above
                                        date = date.AddMinutes(valuesBytes[6]);
                                    }
                                }
                                catch { }
                            }
                            break;
                        default:
                            // Any other unit reads the value as a decimal number of the form
                            // YYMMDD, with the year counted from 2000. For example, 10203 gives
                            // year 2001, month 2 and day 3. Convert.ToInt32 rounds a fractional
                            // reading first. The three fields are computed before the zero check,
                            // so they are also computed for a zero reading even though they go
                            // unused there.
                            int year2 = 2000 + (Convert.ToInt32(registerValue) / 10000);
                            int month2 = (Convert.ToInt32(registerValue) % 10000) / 100;
                            int day2 = (Convert.ToInt32(registerValue) % 100);
                            // A zero reading keeps the base date. A non-zero reading with an
                            // impossible month or day, such as 991399, makes the constructor
                            // throw, and the empty catch keeps the base date as well.
                            if (registerValue != 0)
                            {
                                try
                                {
                                    date = new DateTime(year2, month2, day2);
                                }
                                catch { }
                            }
                            break;
                    }
                    // The DateTime from whichever branch ran is boxed into result here. A
                    // date-time register that decodes without an uncaught exception therefore
                    // comes back as a DateTime and not as null.
                    result = date;
                    break;

                case ClsRegister.EnumRegisterType.IsTemperatureMC21:

                    // Readings above 128 are treated as an 8-bit two's-complement byte and shifted
                    // down by 256, so 250 becomes -6 and 255 becomes -1. A reading of 128 itself
                    // and everything below it pass through unchanged.
                    if (registerValue > 128)
                    {
                        result = registerValue - 256;
                    }
                    else
                    {
                        result = registerValue;
                    }
                    break;

                case ClsRegister.EnumRegisterType.IsTemperatureMC602:

                    // The reading is a 16-bit signed count in hundredths that arrives as an
                    // unsigned decimal. Readings from 327.68 upward are moved down by 655.36, so
                    // 655.26 becomes -0.10 and 327.68 becomes -327.68. A reading of 327.67 stays
                    // positive.
                    if (registerValue >= 327.68m) //32768_00.M%2F2 = 2^15
                    {
                        result = registerValue - 655.36m; //65536_00.M%2F2 = 2^16
                    }
                    else
                    {
                        result = registerValue;
                    }
                    break;

                case ClsRegister.EnumRegisterType.IsFlowMC21:

                    // Flow readings go through FixErrorInFlowValue, which depends on TypeNoMc31
                    // having been set for the current meter. While that field is empty, the
                    // reading comes back unscaled.
                    result = FixErrorInFlowValue(registerValue);

                    break;
            }
            return result;
        }

        /// <summary>
        /// Scales a flow reading by ten for certain type numbers. Only a TypeNoMc31 value that
        /// starts with "031" is examined. Any other value, including the empty default, returns the
        /// input unchanged.
        /// </summary>
        public static decimal FixErrorInFlowValue(decimal currentValue)
        {
            if (TypeNoMc31 != "" && TypeNoMc31.StartsWith("031"))
            {
                // Substring(6, 2) takes the seventh and eighth characters, so a type number that
                // starts with "031" needs at least eight characters for this step.
                string volumeUnit = TypeNoMc31.Substring(6, 2);
                switch (volumeUnit)
                {
                    // The eight two-character codes listed here share one action: the reading is
                    // multiplied by ten, so 1.25 becomes 12.5. Any other pair of characters leaves
                    // the reading as it is.
                    case "1W":
                    case "2W":
                    case "0M":
                    case "1Q":
                    case "2Q":
                    case "0N":
                    case "1X":
                    case "2X":
                        currentValue *= 10;
                        break;
                }
            }
            return currentValue;
        }

        /// <summary>
        /// Formats an MC21-style info code for display. A null string, an empty or non-numeric
        /// first token, or a number outside the int range all land in the catch and are shown as 0.
        /// The output is the code padded to five digits. When the code decodes to text, " - " and
        /// that text follow, so 17 shows as "00017 - " plus its labels and 0 shows as just "00000".
        /// </summary>
        public static string MC21InfoCodeToString(string infoString)
        {
            int info;
            try
            {
                // Only element 0 of the split is converted. Input with extra text after the
                // number, such as an already formatted "00017 - ..." string, therefore parses back
                // to 17.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC21InfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Decodes a 16-bit MC21 info word. Bits 0 to 3 are four event flags whose names are listed
        /// first. Bits 4 to 15 hold four 3-bit duration fields, one per flag in the same order.
        /// Each non-zero duration field is listed in brackets after the flags.
        /// </summary>
        private static string MC21InfoCodeToString(int code)
        {
            string result = "";

            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            // A code of exactly 15, meaning all four flags set and no durations, is reported only
            // as tamper; the four separate flag names are not produced.
            if (code == 0b1111)
            {
                return Resources.InfoCode_Tamper + ".";
            }

            // The binary digits are padded to 16 and then reversed so that charCode[n] holds bit
            // n. For example, 5 becomes "0000000000000101", and after the reversal charCode[0] and
            // charCode[2] are '1'. Bits above 15, if present, make the array longer but are never
            // examined.
            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_Dry + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_Reverse + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_Leak + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_Burst + ", ";
            }

            // Each label was added with a trailing ", ", so the last two characters are cut off.
            // The length check leaves an empty result alone.
            if (result.Length >= 3)
            {
                result = result.Remove(result.Length - 2);
            }

            // The loop reads four duration fields. Field i uses bits 4+3i to 6+3i, and bit 6+3i is
            // the leading character of the key. Example: code 17 has bits 0 and 4 set. The flag
            // list becomes the dry label, field 0 reads "001", and the brackets hold the dry label
            // followed by ": 1-8 " and the hours text.
            string hour_day = "";
            for (int i = 0; i < 4; i++)
            {
                string s = "";
                switch (i)
                {
                    case 0:
                        s = Resources.InfoCode_Dry;
                        break;
                    case 1:
                        s = Resources.InfoCode_Reverse;
                        break;
                    case 2:
                        s = Resources.InfoCode_Leak;
                        break;
                    case 3:
                        s = Resources.InfoCode_Burst;
                        break;
                }

                // The key is built from the high bit down so that it can be compared with the
                // binary strings below. The value "000" falls to the default branch, which clears
                // s, so that flag is left out of the duration list even though its name was set
                // above.
                switch (charCode[3 * i + 6].ToString() + charCode[3 * i + 5].ToString() + charCode[3 * i + 4].ToString())
                {
                    case "001":
                        s += ": 1-8 " + Resources.Hours;
                        break;
                    case "010":
                        s += ": 9-24 " + Resources.Hours;
                        break;
                    case "011":
                        s += ": 2-3 " + Resources.Days;
                        break;
                    case "100":
                        s += ": 4-7 " + Resources.Days;
                        break;
                    case "101":
                        s += ": 8-14 " + Resources.Days;
                        break;
                    case "110":
                        s += ": 15-21 " + Resources.Days;
                        break;
                    case "111":
                        s += ": 22-31 " + Resources.Days;
                        break;
                    default:
                        s = "";
                        break;
                }

                if (s != "")
                {
                    hour_day += s + ", ";
                }
            }

            if (hour_day.Length >= 3)
            {
                hour_day = hour_day.Remove(hour_day.Length - 2);
            }

            // The duration list is attached in brackets only when at least one field was non-zero.
            // A code with durations but no flag bits, such as 16, yields " (" plus the list,
            // because the flag part is empty.
            if (hour_day != "")
            {
                return result + " (" + hour_day + ")";
            }
            else
            {
                return result;
            }
        }

        //MC302

        public static string MC302InfoCodeToString(string infoString)
        {
            // MC302 codes are padded to three digits, which fits the eight flag bits decoded below
            // (at most 255). PadLeft never shortens, so the tamper value 65535 still prints in
            // full.
            int info;
            try
            {
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC302InfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(3, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Decodes an MC302 info byte. The value 65535 is a whole-word tamper marker and is
        /// reported alone. Otherwise bits 0 to 7 each add one label in bit order, with bit 6 adding
        /// the fixed text "Reserved". Higher bits are ignored, so 256 returns an empty string and
        /// the caller prints only the number.
        /// </summary>
        private static string MC302InfoCodeToString(int code)
        {
            string result = "";
            if (code == 0)
            {
                return result;
            }

            if (code == 65535)
            {
                return Resources.InfoCode_Tamper + ".";
            }

            // Each test masks one bit and checks for a non-zero result, so several labels can
            // appear together: 3 gives the power-up label and then the reverse-flow label.
            if ((code & 0b1) > 0)
            {
                result += Resources.InfoCode_PowerUp + ", ";
            }
            if ((code & 0b10) > 0)
            {
                result += Resources.InfoCode_ReverseFlow + ", ";
            }
            if ((code & 0b100) > 0)
            {
                result += Resources.InfoCode_T2OutOfRange + ", ";
            }
            if ((code & 0b1000) > 0)
            {
                result += Resources.InfoCode_T1OutOfRange + ", ";
            }
            if ((code & 0b10000) > 0)
            {
                result += Resources.InfoCode_AirWeakSignal + ", ";
            }
            if ((code & 0b100000) > 0)
            {
                result += Resources.InfoCode_WrongDTPolarity + ", ";
            }
            if ((code & 0b1000000) > 0)
            {
                result += "Reserved, ";
            }
            if ((code & 0b10000000) > 0)
            {
                result += Resources.InfoCode_BatteryLow + ", ";
            }

            // The trailing ", " is trimmed only when there is text. With nothing decoded, the
            // empty string goes back so that the caller omits the " - " part.
            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }


        //KWM/FlowIQx2xx/FlowIQx3202
        public static string InfoCodeToString(string infoString)
        {
            // Codes are padded to five digits, which is enough for the 16-bit values 0 to 65535
            // that the private overload decodes.
            int info;
            try
            {
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = InfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Decodes a 16-bit info word in which most bits flag one condition. The tests are not in
        /// bit order: 0x0008 (T1) is checked before 0x0004 (T2), and 0x0010 and 0x0080 come later,
        /// so the text order follows the label grouping rather than bit position. Bit 1 (0x0002)
        /// has no test here and adds nothing.
        /// </summary>
        private static string InfoCodeToString(int infoCode)
        {
            string result = "";
            if (infoCode == 0)
            {
                return result;
            }

            // Example: 0x000C (12) sets bits 2 and 3, and because of the test order the output
            // lists the T1 label before the T2 label.
            if ((infoCode & 0x0001) > 0)
            {
                result += Resources.InfoCode_PowerFailure + ", ";
            }
            if ((infoCode & 0x0008) > 0)
            {
                result += Resources.InfoCode_TemperatureSensorT1OutsideMeasuringRange + ", ";
            }
            if ((infoCode & 0x0004) > 0)
            {
                result += Resources.InfoCode_TemperatureSensorT2OutsideMeasuringRange + ", ";
            }
            if ((infoCode & 0x0020) > 0)
            {
                result += Resources.InfoCode_TemperatureSensorT3OutsideMeasuringRange + ", ";
            }
            if ((infoCode & 0x0040) > 0)
            {
                result += Resources.InfoCode_LeakInTheColdWaterSystem + ", ";
            }
            if ((infoCode & 0x0100) > 0)
            {
                result += Resources.InfoCode_LeakInTheHeatingSystem + ", ";
            }
            if ((infoCode & 0x0200) > 0)
            {
                result += Resources.InfoCode_BurstInTheHeatingSystem + ", ";
            }
            if ((infoCode & 0x0010) > 0)
            {
                result += Resources.InfoCode_FlowSensorV1DatacommError + ", ";
            }
            if ((infoCode & 0x0400) > 0)
            {
                result += Resources.InfoCode_FlowSensorV2DatacommError + ", ";
            }
            if ((infoCode & 0x0800) > 0)
            {
                result += Resources.InfoCode_FlowSensorV1WrongMeterFactor + ", ";
            }
            if ((infoCode & 0x0080) > 0)
            {
                result += Resources.InfoCode_FlowSensorV2WrongMeterFactor + ", ";
            }
            if ((infoCode & 0x1000) > 0)
            {
                result += Resources.InfoCode_FlowSensorV1SignalTooLowAir + ", ";
            }
            if ((infoCode & 0x2000) > 0)
            {
                result += Resources.InfoCode_FlowSensorV2SignalTooLowAir + ", ";
            }
            if ((infoCode & 0x4000) > 0)
            {
                result += Resources.InfoCode_FlowSensorV1WrongFlowDirection + ", ";
            }
            if ((infoCode & 0x8000) > 0)
            {
                result += Resources.InfoCode_FlowSensorV2WrongFlowDirection + ", ";
            }

            // The final ", " is removed only from a non-empty result, so a code whose set bits all
            // lack a test returns the empty string.
            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }


        public static string LogQOSCodeToString(string infoString)
        {
            int logQOSCode;
            try
            {
                // Log quality codes are padded to four digits. Larger codes are printed in full,
                // because PadLeft only adds characters and never shortens.
                logQOSCode = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                logQOSCode = 0;
            }
            string s = LogQOSCodeToString(logQOSCode);
            if (s != "")
            {
                return logQOSCode.ToString().PadLeft(4, '0') + " - " + s;
            }
            else
            {
                return logQOSCode.ToString().PadLeft(4, '0');
            }
        }

        /// <summary>
        /// Decodes logger quality flags. Bits 0 to 2, 4 to 6, 8 to 10, 24, 25 and 31 each add a
        /// label, in that order. Other bits, such as 3 or 7, add nothing, so a code made only of
        /// them returns an empty string and shows as a bare number. Example: 18 (0x12) gives the
        /// power-failure label and then the configuration-changed label.
        /// </summary>
        private static string LogQOSCodeToString(int logQOSCode)
        {
            string result = "";
            if (logQOSCode == 0)
            {
                return result;
            }

            if ((logQOSCode & 0x00001) > 0)
            {
                result += Resources.InfoCode_StartUpSequence + ", ";
            }
            if ((logQOSCode & 0x00002) > 0)
            {
                result += Resources.InfoCode_PowerFailure + ", ";
            }
            if ((logQOSCode & 0x00004) > 0)
            {
                result += Resources.InfoCode_UnableToReadMeter + ", ";
            }
            if ((logQOSCode & 0x00010) > 0)
            {
                result += Resources.InfoCode_LoggerConfigurationChanged + ", ";
            }
            if ((logQOSCode & 0x00020) > 0)
            {
                result += Resources.InfoCode_LoggerIntervalChanged + ", ";
            }
            if ((logQOSCode & 0x00040) > 0)
            {
                result += Resources.InfoCode_LogErased + ", ";
            }
            if ((logQOSCode & 0x00100) > 0)
            {
                result += Resources.InfoCode_RTCTimeNotValid + ", ";
            }
            if ((logQOSCode & 0x00200) > 0)
            {
                result += Resources.InfoCode_TimeAdjusted7_15Sec + ", ";
            }
            if ((logQOSCode & 0x00400) > 0)
            {
                result += Resources.InfoCode_TimeAdjustedMoreThan15Sec + ", ";
            }
            if ((logQOSCode & 0x01000000) > 0)
            {
                result += Resources.InfoCode_RTCCommunicationError + ", ";
            }
            if ((logQOSCode & 0x02000000) > 0)
            {
                result += Resources.InfoCode_EepromCommunicationError + ", ";
            }
            if ((logQOSCode & 0x80000000) > 0)
            {
                result += Resources.InfoCode_FirmwareUpload + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        /// <summary>
        /// Applies the same signed 16-bit correction as the MC602 temperature case in
        /// GetRegisterValue to values in hundredths. For example, 655.35 becomes -0.01, while
        /// 100.00 stays 100.00.
        /// </summary>
        public static decimal TemperatureCalculation(decimal temperature)
        {
            if (temperature >= 327.68m) //32768_00.M%2F2 = 2^15
            {
                temperature -= 655.36m; //65536_00.M%2F2 = 2^16
            }
            return temperature;
        }

        public static string PressureMeterInfoCodeToString(string infoString)
        {
            // Pressure meter codes use three-digit padding, matching the eight flag bits decoded
            // below, whose largest combined value is 255.
            int info;
            try
            {
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = PressureMeterInfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(3, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Each of bits 0 to 7 adds one pressure-meter label in bit order, so 17 (0x11) lists the
        /// surge label and then the low-battery label. Bits above 7 are ignored.
        /// </summary>
        private static string PressureMeterInfoCodeToString(int code)
        {
            string result = "";

            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            // "1" 0
            if ((code & 0x0001) > 0)
            {
                result += Resources.InfoCode_PressureSurge + ", ";
            }

            // "2" 1
            if ((code & 0x0002) > 0)
            {
                result += Resources.InfoCode_PressureDrop + ", ";
            }

            // "3" 2
            if ((code & 0x0004) > 0)
            {
                result += Resources.InfoCode_PressureTransient + ", ";
            }

            // "4" 3
            if ((code & 0x0008) > 0)
            {
                result += Resources.InfoCode_LowPressure + ", ";
            }

            // "5" 4
            if ((code & 0x0010) > 0)
            {
                result += Resources.InfoCode_BatteryLow + ", ";
            }

            // "6" 5
            if ((code & 0x0020) > 0)
            {
                result += Resources.InfoCode_SensorCommunicationError + ", ";
            }

            // "7" 6
            if ((code & 0x0040) > 0)
            {
                result += Resources.InfoCode_ControllerRestart + ", ";
            }

            // "8" 7
            if ((code & 0x0080) > 0)
            {
                result += Resources.InfoCode_HighPressure + ", ";
            }

            // With no bit from 0 to 7 set, the result stays empty and is returned as it is, so the
            // caller prints only the padded number.
            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //<MC403, MC603>
        public static string MC403InfoBitCodeToString(string infoString)
        {
            int info;
            try
            {
                // The bit-mapped MC403 info code is padded to five digits, which is enough for any
                // 16-bit value.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC403InfoBitCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Decodes the MC403/MC603 16-bit info word bit by bit, with each of the sixteen bits
        /// adding one label. Example: 258 (0x0102) has bits 1 and 8 set and gives the low-battery
        /// label followed by the V1 air label.
        /// </summary>
        private static string MC403InfoBitCodeToString(int code)
        {
            string result = "";
            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            // Padding to 16 before reversing keeps indices 0 to 15 valid for small codes. Without
            // it, a code such as 1 has a single binary digit, and reading charCode[15] would fall
            // outside the array.
            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_PowerOff + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_LowBattery + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_ExternalAlarm + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_T1AboveRangeOrDisconnected + ", ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += Resources.InfoCode_T2AboveRangeOrDisconnected + ", ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += Resources.InfoCode_T1BelowRangeOrShortCircuited + ", ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += Resources.InfoCode_T2BelowRangeOrShortCircuited + ", ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_V1Air + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_V1Reverse + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += Resources.InfoCode_V1LowSignal + ", ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += Resources.InfoCode_V1GreaterThanQsForMoreThan1Hour + ", ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += Resources.InfoCode_VAWaterSystemLeak + ", ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += Resources.InfoCode_VBWaterSystemLeak + ", ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += Resources.InfoCode_VAExternalAlarm + ", ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += Resources.InfoCode_VBExternalAlarm + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //MC403, MC603
        public static string MC403InfoCodeToString(string infoString)
        {
            int info;
            try
            {
                // This variant treats the code as up to eight decimal digits, so the display is
                // padded to eight to line up with the digit positions that the private overload
                // reads.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC403InfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(8, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(8, '0');
            }
        }

        /// <summary>
        /// Decodes the digit-coded MC403 info value. After padding to eight characters, each
        /// decimal digit is an independent field whose value picks one label. Positions 4 and 6
        /// (indices 3 and 5) are not examined, and digit values without a case add nothing.
        /// Example: 10003000 gives the power-off label from digit 1 and the V1 air label from digit
        /// 5.
        /// </summary>
        private static string MC403InfoCodeToString(int code)
        {
            string result = "";

            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            // PadLeft restores leading zeros, so 3000 is read as "00003000" and its 3 lands at
            // index 4. Without padding, the digits would be read from the wrong positions.
            char[] charCode = code.ToString().PadLeft(8, '0').ToCharArray();

            // "1" 
            switch (charCode[0])
            {
                // Digit 1 uses only the values 1, 2 and 9; a value such as 5 in this position adds
                // no label.
                case '1':
                    result += Resources.InfoCode_PowerOff + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_LowBattery + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_ExternalAlarm + ", ";
                    break;
            }

            // "2" 
            switch (charCode[1])
            {
                case '1':
                    result += Resources.InfoCode_T1AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T1BelowRangeOrShortCircuited + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
                    break;
            }

            // "3" 
            switch (charCode[2])
            {
                case '1':
                    result += Resources.InfoCode_T2AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T2BelowRangeOrShortCircuited + ", ";
                    break;
                // A '9' in either digit 2 or digit 3 adds the wrong-dT label, so a code with both
                // digits set to 9 shows that label twice.
                case '9':
                    result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
                    break;
            }

            // "5" 
            switch (charCode[4])
            {
                case '3':
                    result += Resources.InfoCode_V1Air + ", ";
                    break;
                case '4':
                    result += Resources.InfoCode_V1Reverse + ", ";
                    break;
                case '5':
                    result += Resources.InfoCode_V1LowSignal + ", ";
                    break;
                case '6':
                    result += Resources.InfoCode_V1GreaterThanQsForMoreThan1Hour + ", ";
                    break;
            }

            // "7" 
            switch (charCode[6])
            {
                case '8':
                    result += Resources.InfoCode_VAWaterSystemLeak + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_VAExternalAlarm + ", ";
                    break;
            }

            // "8" 
            switch (charCode[7])
            {
                case '8':
                    result += Resources.InfoCode_VBWaterSystemLeak + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_VBExternalAlarm + ", ";
                    break;
            }

            // Trimming is skipped when no digit matched a case, so a code like 00050000, whose
            // only non-zero digit is at an unread index, returns an empty string.
            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }


        //KWM/FlowIQx2xx/FlowIQx3202
        public static string MC403IntervalLoggerDataQuality(string infoString)
        {
            int info;
            try
            {
                // Quality flags are shown padded to three digits, which covers the eight bits that
                // the private overload decodes.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC403IntervalLoggerDataQuality(info);
            if (s != "")
            {
                return info.ToString().PadLeft(3, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Bits 0 to 3 name how far the clock was set and bits 4 and 5 name its direction, so one
        /// code can list both a size and a direction: 17 (0x11) gives the under-7-seconds label and
        /// the forward label. Bits 6 and 7 add the fixed text "Reserved", and higher bits are
        /// ignored.
        /// </summary>
        private static string MC403IntervalLoggerDataQuality(int code)
        {
            string result = "";

            if (code == 0)
            {
                return result;
            }

            if ((code & 0b1) > 0)
            {
                result += Resources.InfoCode_ClockSetLessThan7Sec + ", ";
            }
            if ((code & 0b10) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween7SecAnd6Min + ", ";
            }
            if ((code & 0b100) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween6MinAnd1Hour + ", ";
            }
            if ((code & 0b1000) > 0)
            {
                result += Resources.InfoCode_ClockSetMoreThan1Hour + ", ";
            }
            if ((code & 0b10000) > 0)
            {
                result += Resources.InfoCode_ClockSetForward + ", ";
            }
            if ((code & 0b100000) > 0)
            {
                result += Resources.InfoCode_ClockSetBackward + ", ";
            }
            if ((code & 0b1000000) > 0)
            {
                result += "Reserved, ";
            }
            if ((code & 0b10000000) > 0)
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //KWM/FlowIQx2xx/FlowIQx3202
        public static string MC403SWDStatusOfOperation(string infoString)
        {
            int info;
            try
            {
                // Status-of-operation words are padded to five digits to fit the sixteen bits read
                // by the private overload.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC403SWDStatusOfOperation(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Bits 0 to 3 and 7 to 10 each add a named label, while bits 4 to 6 and 11 to 15 add
        /// "Reserved". A word with only reserved bits therefore still produces visible text.
        /// Example: 136 (0x0088) has bits 3 and 7 set and gives the CRC error label followed by the
        /// programming-succeeded label.
        /// </summary>
        private static string MC403SWDStatusOfOperation(int code)
        {
            string result = "";
            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            // The reversed, zero-padded binary string lets each check below read bit n as
            // charCode[n], without shifting or masking.
            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_InfoHeaderError + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_CompatibilityError + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_AuthenticationError + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_CrcError + ", ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                // Reserved bits are reported by position rather than skipped, so each set reserved
                // bit contributes its own "Reserved" entry to the list.
                result += "Reserved, ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += "Reserved, ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += "Reserved, ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_ProgrammingSucceded + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_PowerFailure1 + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_TimeOutError + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += Resources.InfoCode_DownloadManuallyAborted + ", ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Reserved, ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Reserved, ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reserved, ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += "Reserved, ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }
        //</MC403, MC603>

        //<MC603>

        public static string MC603InfoBitCodeToString(string infoString)
        {
            uint info;
            try
            {
                // The MC603 bit word is 32 bits wide. It is therefore parsed as uint, which
                // accepts values up to 4294967295, and padded to ten digits, the length of that
                // maximum. A negative number fails ToUInt32 and is shown as 0.
                info = Convert.ToUInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC603InfoBitCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(10, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(10, '0');
            }
        }

        /// <summary>
        /// Uses the 16-bit MC403 layout for bits 0 to 15, except that bits 12 and 13 use the VA1
        /// and VB1 leak labels. Bits 16 to 31 add communication, pulse, second-flow-sensor, T3 and
        /// V1/V2 burst and leak labels. Example: 0x10000001 gives the power-off label and the V1/V2
        /// burst-out label.
        /// </summary>
        private static string MC603InfoBitCodeToString(uint code)
        {
            string result = "";
            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            // Padding to 32 before the reversal makes charCode[31] valid for small values; a code
            // such as 1 would otherwise yield an array of length 1.
            char[] charCode = (Convert.ToString(code, 2).PadLeft(32, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_PowerOff + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_LowBattery + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_ExternalAlarm + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_T1AboveRangeOrDisconnected + ", ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += Resources.InfoCode_T2AboveRangeOrDisconnected + ", ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += Resources.InfoCode_T1BelowRangeOrShortCircuited + ", ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += Resources.InfoCode_T2BelowRangeOrShortCircuited + ", ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_V1Air + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_V1Reverse + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += Resources.InfoCode_V1LowSignal + ", ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += Resources.InfoCode_V1GreaterThanQsForMoreThan1Hour + ", ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += Resources.InfoCode_VA1WaterSystemLeak + ", ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += Resources.InfoCode_VB1WaterSystemLeak + ", ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += Resources.InfoCode_VAExternalAlarm + ", ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += Resources.InfoCode_VBExternalAlarm + ", ";
            }
            // "17" 16
            if (charCode[16] == '1')
            {
                // From here on, the 32-bit word carries conditions that the 16-bit MC403 decoder
                // has no room for, so only this overload reports them.
                result += Resources.InfoCode_V1ComError + ", ";
            }
            // "18" 17
            if (charCode[17] == '1')
            {
                result += Resources.InfoCode_V1PulseError + ", ";
            }
            // "19" 18
            if (charCode[18] == '1')
            {
                result += Resources.InfoCode_VA2WaterSystemLeak + ", ";
            }
            // "20" 19
            if (charCode[19] == '1')
            {
                result += Resources.InfoCode_VB2WaterSystemLeak + ", ";
            }
            // "21" 20
            if (charCode[20] == '1')
            {
                result += Resources.InfoCode_T3AboveRangeOrDisconnected + ", ";
            }
            // "22" 21
            if (charCode[21] == '1')
            {
                result += Resources.InfoCode_T3BelowRangeOrShortCircuited + ", ";
            }
            // "23" 22
            if (charCode[22] == '1')
            {
                result += Resources.InfoCode_V2ComError + ", ";
            }
            // "24" 23
            if (charCode[23] == '1')
            {
                result += Resources.InfoCode_V2PulseError + ", ";
            }
            // "25" 24
            if (charCode[24] == '1')
            {
                result += Resources.InfoCode_V2Air + ", ";
            }
            // "26" 25
            if (charCode[25] == '1')
            {
                result += Resources.InfoCode_V2Reverse + ", ";
            }
            // "27" 26
            if (charCode[26] == '1')
            {
                result += Resources.InfoCode_V2LowSignal + ", ";
            }
            // "28" 27
            if (charCode[27] == '1')
            {
                result += Resources.InfoCode_V2GreaterThanQsForMoreThan1Hour + ", ";
            }
            // "29" 28
            if (charCode[28] == '1')
            {
                result += Resources.InfoCode_V1V2BurstOut + ", ";
            }
            // "30" 29
            if (charCode[29] == '1')
            {
                result += Resources.InfoCode_V1V2BurstIn + ", ";
            }
            // "31" 30
            if (charCode[30] == '1')
            {
                result += Resources.InfoCode_V1V2LeakOut + ", ";
            }
            // "32" 31
            if (charCode[31] == '1')
            {
                result += Resources.InfoCode_V1V2LeakIn + ", ";
            }

            // The trim leaves an empty result untouched so that the public overload can tell that
            // nothing decoded and print the number alone.
            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }

        }

        //MC603
        public static string MC603InfoCodeToString(string infoString)
        {
            int info;
            try
            {
                // The code is parsed as int and padded to eight characters so that the private
                // overload finds each of the eight digit fields at a fixed index.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC603InfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(8, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(8, '0');
            }
        }

        /// <summary>
        /// Digit-coded like the MC403 version, but all eight digits are read. Digit 4 flags T3,
        /// digits 5 and 6 carry V1 and V2 faults, and digits 7 and 8 use the values 7 and 8 for the
        /// second and first leak channels. Example: 370 is read as 00000370 and gives the V2 air
        /// label from digit 6 and the VA2 leak label from digit 7.
        /// </summary>
        private static string MC603InfoCodeToString(int code)
        {
            string result = "";

            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            char[] charCode = code.ToString().PadLeft(8, '0').ToCharArray();
            //digit "1"
            switch (charCode[0])
            {
                case '1':
                    result += Resources.InfoCode_PowerOff + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_LowBattery + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_ExternalAlarm + ", ";
                    break;
            }
            //digit "2"
            switch (charCode[1])
            {
                case '1':
                    result += Resources.InfoCode_T1AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T1BelowRangeOrShortCircuited + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
                    break;
            }
            //digit "3"
            switch (charCode[2])
            {
                case '1':
                    result += Resources.InfoCode_T2AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T2BelowRangeOrShortCircuited + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
                    break;
            }
            //digit "4"
            switch (charCode[3])
            {
                case '1':
                    result += Resources.InfoCode_T3AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T3BelowRangeOrShortCircuited + ", ";
                    break;
            }
            //digit "5"
            switch (charCode[4])
            {
                case '1':
                    result += Resources.InfoCode_V1ComError + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_V1PulseError + ", ";
                    break;
                case '3':
                    result += Resources.InfoCode_V1Air + ", ";
                    break;
                case '4':
                    result += Resources.InfoCode_V1Reverse + ", ";
                    break;
                case '5':
                    result += Resources.InfoCode_V1LowSignal + ", ";
                    break;
                case '6':
                    result += Resources.InfoCode_V1GreaterThanQsForMoreThan1Hour + ", ";
                    break;
                // Digit 5 also carries the outgoing V1/V2 burst and leak conditions, while digit 6
                // carries the incoming ones, so a '7' picks a different label depending on which
                // digit holds it.
                case '7':
                    result += Resources.InfoCode_V1V2BurstOut + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_V1V2LeakOut + ", ";
                    break;
            }
            //digit "6"
            switch (charCode[5])
            {
                case '1':
                    result += Resources.InfoCode_V2ComError + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_V2PulseError + ", ";
                    break;
                case '3':
                    result += Resources.InfoCode_V2Air + ", ";
                    break;
                case '4':
                    result += Resources.InfoCode_V2Reverse + ", ";
                    break;
                case '5':
                    result += Resources.InfoCode_V2LowSignal + ", ";
                    break;
                case '6':
                    result += Resources.InfoCode_V2GreaterThanQsForMoreThan1Hour + ", ";
                    break;
                case '7':
                    result += Resources.InfoCode_V1V2BurstIn + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_V1V2LeakIn + ", ";
                    break;
            }
            //digit "7"
            switch (charCode[6])
            {
                // In digits 7 and 8 the value 7 selects the second leak channel and 8 the first,
                // the reverse of their numeric order.
                case '7':
                    result += Resources.InfoCode_VA2WaterSystemLeak + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_VA1WaterSystemLeak + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_VAExternalAlarm + ", ";
                    break;
            }
            //digit "8"
            switch (charCode[7])
            {
                case '7':
                    result += Resources.InfoCode_VB2WaterSystemLeak + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_VB1WaterSystemLeak + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_VBExternalAlarm + ", ";
                    break;
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //KWM/FlowIQx2xx/FlowIQx3202
        public static string MC603IntervalLoggerDataQuality(string infoString)
        {
            int info;
            try
            {
                // Same three-digit display as the other interval logger quality formatters, since
                // the private overload reads only eight bits.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC603IntervalLoggerDataQuality(info);
            if (s != "")
            {
                return info.ToString().PadLeft(3, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Bits 0 to 5 add clock-adjustment labels in bit order, and bits 6 and 7 add "Reserved".
        /// Example: 34 (0x22) gives the 7-seconds-to-6-minutes label and then the backward label.
        /// </summary>
        private static string MC603IntervalLoggerDataQuality(int code)
        {
            string result = "";

            if (code == 0)
            {
                return result;
            }

            if ((code & 0b1) > 0)
            {
                result += Resources.InfoCode_ClockSetLessThan7Sec + ", ";
            }
            if ((code & 0b10) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween7SecAnd6Min + ", ";
            }
            if ((code & 0b100) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween6MinAnd1Hour + ", ";
            }
            if ((code & 0b1000) > 0)
            {
                result += Resources.InfoCode_ClockSetMoreThan1Hour + ", ";
            }
            if ((code & 0b10000) > 0)
            {
                result += Resources.InfoCode_ClockSetForward + ", ";
            }
            if ((code & 0b100000) > 0)
            {
                result += Resources.InfoCode_ClockSetBackward + ", ";
            }
            if ((code & 0b1000000) > 0)
            {
                result += "Reserved, ";
            }
            if ((code & 0b10000000) > 0)
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //KWM/FlowIQx2xx/FlowIQx3202
        public static string MC603SWDStatusOfOperation(string infoString)
        {
            int info;
            try
            {
                // Padded to five digits to fit the sixteen status bits decoded by the private
                // overload.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC603SWDStatusOfOperation(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Decodes the same sixteen-bit status layout as the MC403 version: named labels for bits 0
        /// to 3 and 7 to 10, and "Reserved" for the rest. Example: 513 (0x0201) gives the
        /// info-header error label and then the time-out error label.
        /// </summary>
        private static string MC603SWDStatusOfOperation(int code)
        {
            string result = "";

            if (code == 0)
            {
                return result;
            }

            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_InfoHeaderError + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_CompatibilityError + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_AuthenticationError + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_CrcError + ", ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += "Reserved, ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += "Reserved, ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += "Reserved, ";
            }
            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_ProgrammingSucceded + ", ";
            }
            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_PowerFailure1 + ", ";
            }
            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_TimeOutError + ", ";
            }
            // "11" 10
            if (charCode[10] == '1')
            {
                result += Resources.InfoCode_DownloadManuallyAborted + ", ";
            }
            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Reserved, ";
            }
            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Reserved, ";
            }
            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reserved, ";
            }
            // "15" 14
            if (charCode[14] == '1')
            {
                result += "Reserved, ";
            }
            // "16" 15
            if (charCode[15] == '1')
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //</MC603>

        //<MC803>

        public static string MC803InfoBitCodeToString(string infoString)
        {
            uint info;
            try
            {
                // As for MC603, the 32-bit MC803 word is parsed as uint and padded to ten digits,
                // so values above the int range still decode.
                info = Convert.ToUInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC803InfoBitCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(10, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(10, '0');
            }
        }

        /// <summary>
        /// Follows the MC603 32-bit layout except in three positions. Bit 1 reports missing main
        /// supply instead of low battery, and bits 20 and 21 name T3 and/or T4 rather than T3
        /// alone. Example: 0x00000002 gives the no-main-supply label.
        /// </summary>
        private static string MC803InfoBitCodeToString(uint code)
        {
            string result = "";
            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            char[] charCode = (Convert.ToString(code, 2).PadLeft(32, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_PowerOff + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_NoMainSupply + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_ExternalAlarm + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_T1AboveRangeOrDisconnected + ", ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += Resources.InfoCode_T2AboveRangeOrDisconnected + ", ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += Resources.InfoCode_T1BelowRangeOrShortCircuited + ", ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += Resources.InfoCode_T2BelowRangeOrShortCircuited + ", ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_V1Air + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_V1Reverse + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += Resources.InfoCode_V1LowSignal + ", ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += Resources.InfoCode_V1GreaterThanQsForMoreThan1Hour + ", ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += Resources.InfoCode_VA1WaterSystemLeak + ", ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += Resources.InfoCode_VB1WaterSystemLeak + ", ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += Resources.InfoCode_VAExternalAlarm + ", ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += Resources.InfoCode_VBExternalAlarm + ", ";
            }
            // "17" 16
            if (charCode[16] == '1')
            {
                result += Resources.InfoCode_V1ComError + ", ";
            }
            // "18" 17
            if (charCode[17] == '1')
            {
                result += Resources.InfoCode_V1PulseError + ", ";
            }
            // "19" 18
            if (charCode[18] == '1')
            {
                result += Resources.InfoCode_VA2WaterSystemLeak + ", ";
            }
            // "20" 19
            if (charCode[19] == '1')
            {
                result += Resources.InfoCode_VB2WaterSystemLeak + ", ";
            }
            // "21" 20
            if (charCode[20] == '1')
            {
                result += Resources.InfoCode_T3AndOrT4AboveRangeOrDisconnected + ", ";
            }
            // "22" 21
            if (charCode[21] == '1')
            {
                result += Resources.InfoCode_T3AndOrT4BelowRangeOrShortCircuited + ", ";
            }
            // "23" 22
            if (charCode[22] == '1')
            {
                result += Resources.InfoCode_V2ComError + ", ";
            }
            // "24" 23
            if (charCode[23] == '1')
            {
                result += Resources.InfoCode_V2PulseError + ", ";
            }
            // "25" 24
            if (charCode[24] == '1')
            {
                result += Resources.InfoCode_V2Air + ", ";
            }
            // "26" 25
            if (charCode[25] == '1')
            {
                result += Resources.InfoCode_V2Reverse + ", ";
            }
            // "27" 26
            if (charCode[26] == '1')
            {
                result += Resources.InfoCode_V2LowSignal + ", ";
            }
            // "28" 27
            if (charCode[27] == '1')
            {
                result += Resources.InfoCode_V2GreaterThanQsForMoreThan1Hour + ", ";
            }
            // "29" 28
            if (charCode[28] == '1')
            {
                result += Resources.InfoCode_V1V2BurstOut + ", ";
            }
            // "30" 29
            if (charCode[29] == '1')
            {
                result += Resources.InfoCode_V1V2BurstIn + ", ";
            }
            // "31" 30
            if (charCode[30] == '1')
            {
                result += Resources.InfoCode_V1V2LeakOut + ", ";
            }
            // "32" 31
            if (charCode[31] == '1')
            {
                result += Resources.InfoCode_V1V2LeakIn + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //MC803
        //<MC803-DA, MC803-DA2>
        public static string MC803InfoCodeToString(string infoString)
        {
            int info;
            try
            {
                // Padded to eight characters to match the eight decimal digit fields read by the
                // private overload.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC803InfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(8, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(8, '0');
            }
        }

        /// <summary>
        /// Digit-coded like the MC603 decoder, except that value 2 in digit 1 reports missing main
        /// supply and digit 4 names T3 and/or T4. The remaining digit cases match the MC603
        /// decoder. Example: 20000008 gives the no-main-supply label and the VB1 leak label.
        /// </summary>
        private static string MC803InfoCodeToString(int code)
        {
            string result = "";

            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            char[] charCode = code.ToString().PadLeft(8, '0').ToCharArray();
            //digit "1"
            switch (charCode[0])
            {
                case '1':
                    result += Resources.InfoCode_PowerOff + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_NoMainSupply + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_ExternalAlarm + ", ";
                    break;
            }
            //digit "2"
            switch (charCode[1])
            {
                case '1':
                    result += Resources.InfoCode_T1AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T1BelowRangeOrShortCircuited + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
                    break;
            }
            //digit "3"
            switch (charCode[2])
            {
                case '1':
                    result += Resources.InfoCode_T2AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T2BelowRangeOrShortCircuited + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_WrongDt_T1_T2 + ", ";
                    break;
            }
            //digit "4"
            switch (charCode[3])
            {
                case '1':
                    result += Resources.InfoCode_T3AndOrT4AboveRangeOrDisconnected + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_T3AndOrT4BelowRangeOrShortCircuited + ", ";
                    break;
            }
            //digit "5"
            switch (charCode[4])
            {
                case '1':
                    result += Resources.InfoCode_V1ComError + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_V1PulseError + ", ";
                    break;
                case '3':
                    result += Resources.InfoCode_V1Air + ", ";
                    break;
                case '4':
                    result += Resources.InfoCode_V1Reverse + ", ";
                    break;
                case '5':
                    result += Resources.InfoCode_V1LowSignal + ", ";
                    break;
                case '6':
                    result += Resources.InfoCode_V1GreaterThanQsForMoreThan1Hour + ", ";
                    break;
                case '7':
                    result += Resources.InfoCode_V1V2BurstOut + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_V1V2LeakOut + ", ";
                    break;
            }
            //digit "6"
            switch (charCode[5])
            {
                case '1':
                    result += Resources.InfoCode_V2ComError + ", ";
                    break;
                case '2':
                    result += Resources.InfoCode_V2PulseError + ", ";
                    break;
                case '3':
                    result += Resources.InfoCode_V2Air + ", ";
                    break;
                case '4':
                    result += Resources.InfoCode_V2Reverse + ", ";
                    break;
                case '5':
                    result += Resources.InfoCode_V2LowSignal + ", ";
                    break;
                case '6':
                    result += Resources.InfoCode_V2GreaterThanQsForMoreThan1Hour + ", ";
                    break;
                case '7':
                    result += Resources.InfoCode_V1V2BurstIn + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_V1V2LeakIn + ", ";
                    break;
            }
            //digit "7"
            switch (charCode[6])
            {
                case '7':
                    result += Resources.InfoCode_VA2WaterSystemLeak + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_VA1WaterSystemLeak + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_VAExternalAlarm + ", ";
                    break;
            }
            //digit "8"
            switch (charCode[7])
            {
                case '7':
                    result += Resources.InfoCode_VB2WaterSystemLeak + ", ";
                    break;
                case '8':
                    result += Resources.InfoCode_VB1WaterSystemLeak + ", ";
                    break;
                case '9':
                    result += Resources.InfoCode_VBExternalAlarm + ", ";
                    break;
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }
        //</MC803-DA, MC803-DA2>

        //KWM/FlowIQx2xx/FlowIQx3202
        public static string MC803IntervalLoggerDataQuality(string infoString)
        {
            int info;
            try
            {
                // Displayed with three-digit padding, as the private overload interprets only the
                // low eight bits.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC803IntervalLoggerDataQuality(info);
            if (s != "")
            {
                return info.ToString().PadLeft(3, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Same bit layout as the MC403 and MC603 logger quality decoders. Example: 12 (0x0C) sets
        /// bits 2 and 3 and gives the 6-minutes-to-1-hour label followed by the over-1-hour label.
        /// </summary>
        private static string MC803IntervalLoggerDataQuality(int code)
        {
            string result = "";

            if (code == 0)
            {
                return result;
            }

            if ((code & 0b1) > 0)
            {
                result += Resources.InfoCode_ClockSetLessThan7Sec + ", ";
            }
            if ((code & 0b10) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween7SecAnd6Min + ", ";
            }
            if ((code & 0b100) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween6MinAnd1Hour + ", ";
            }
            if ((code & 0b1000) > 0)
            {
                result += Resources.InfoCode_ClockSetMoreThan1Hour + ", ";
            }
            if ((code & 0b10000) > 0)
            {
                result += Resources.InfoCode_ClockSetForward + ", ";
            }
            if ((code & 0b100000) > 0)
            {
                result += Resources.InfoCode_ClockSetBackward + ", ";
            }
            if ((code & 0b1000000) > 0)
            {
                result += "Reserved, ";
            }
            if ((code & 0b10000000) > 0)
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //KWM/FlowIQx2xx/FlowIQx3202
        public static string MC803SWDStatusOfOperation(string infoString)
        {
            int info;
            try
            {
                // Padded to five digits for the sixteen status bits decoded by the private
                // overload.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MC803SWDStatusOfOperation(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Same status layout as the MC403 and MC603 versions. Example: 1030 (0x0406) sets bits 1,
        /// 2 and 10 and gives the compatibility, authentication and download-aborted labels in that
        /// order.
        /// </summary>
        private static string MC803SWDStatusOfOperation(int code)
        {
            string result = "";

            if (code == 0)
            {
                return result;
            }

            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_InfoHeaderError + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_CompatibilityError + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_AuthenticationError + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_CrcError + ", ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += "Reserved, ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += "Reserved, ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += "Reserved, ";
            }
            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_ProgrammingSucceded + ", ";
            }
            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_PowerFailure1 + ", ";
            }
            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_TimeOutError + ", ";
            }
            // "11" 10
            if (charCode[10] == '1')
            {
                result += Resources.InfoCode_DownloadManuallyAborted + ", ";
            }
            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Reserved, ";
            }
            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Reserved, ";
            }
            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reserved, ";
            }
            // "15" 14
            if (charCode[14] == '1')
            {
                result += "Reserved, ";
            }
            // "16" 15
            if (charCode[15] == '1')
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //MC803-D190
        public static string MC803PTTypeToString(string PTTypeString)
        {
            // Unlike the other formatters, a parse failure here returns the bare text "0" and
            // skips the labelling.
            int PTType = 0;
            try
            {
                PTType = Convert.ToInt32(PTTypeString.Split(' ')[0]);
            }
            catch
            {
                return "0";
            }
            // A parsed 2 is labelled PT100, and every other number, including 0 and negative
            // values, is labelled PT500, so "7" becomes "7 - PT500".
            if (PTType == 2)
            {
                return PTType.ToString() + " - PT100";
            }
            else
            {
                return PTType.ToString() + " - PT500";
            }
        }
        //</MC803>

        public static string READyGatewayInfo(string infoString)
        {
            int info;
            try
            {
                // Gateway info words are padded to five digits, enough for the sixteen bits
                // decoded by the private overload.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = READyGatewayInfo(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Labels here are fixed English text rather than Resources entries, so they do not follow
        /// the localized language used elsewhere in this class. Bits 0, 4, 5 and 6 carry named
        /// conditions, and the other twelve bits add "Reserved". Example: 17 (0x0011) returns
        /// "Meter fault, Battery low".
        /// </summary>
        private static string READyGatewayInfo(int code)
        {
            string result = "";
            if (code == 0)
            {
                return result;
            }

            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += "Meter fault, ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += "Reserved, ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += "Reserved, ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += "Reserved, ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += "Battery low, ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += "Meter communication error, ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += "Controller restart, ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += "Reserved, ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += "Reserved, ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += "Reserved, ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += "Reserved, ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Reserved, ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Reserved, ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reserved, ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += "Reserved, ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        //MAG8000
        public static string MAG8000Info(string infoString)
        {
            int info;
            try
            {
                // MAG8000 words are padded to five digits to fit the sixteen bits decoded by the
                // private overload.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = MAG8000Info(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Each of the sixteen bits names one condition in fixed English text, with bits 14 and 15
        /// reserved. Example: 9216 (0x2400) has bits 10 and 13 set and returns "Empty pipe warning,
        /// Reverse flow warning".
        /// </summary>
        private static string MAG8000Info(int code)
        {
            string result = "";

            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }


            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += "Insulation error, ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += "Coil current error, ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {
                result += "Preamplifier overload, ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += "Database checksum error, ";
            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += "Low power warning, ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += "Flow overload warning, ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += "Pulse A overload warning, ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += "Pulse B overload warning, ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += "Consumption interval warning, ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += "Leakage warning, ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += "Empty pipe warning, ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Low impedance warning, ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Flow limit warning, ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reverse flow warning, ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += "Reserved, ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        /// <summary>
        /// Reuses the MC21 decoder unchanged, so flowIQx2xx info codes get the same flag and
        /// duration layout, five-digit padding and tamper rule for the value 15.
        /// </summary>
        public static string flowIQx2xxInfoToString(string Info)
        {
            return MC21InfoCodeToString(Info);
        }

        public static string flowIQx2xxWaterInfoBitsToString(string WaterInfoBits)
        {
            int info;
            try
            {
                // Water info words are parsed as int and padded to five digits for the sixteen
                // bits decoded by the private overload.
                info = Convert.ToInt32(WaterInfoBits.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = flowIQx2xxWaterInfoBitsToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Bits 0 to 9 and 15 name conditions, and bits 10 to 14 add "Reserved". Unlike
        /// MC21InfoCodeToString, tamper is an ordinary bit here (bit 4) rather than the whole-code
        /// value 15, so 15 gives the dry, reverse, leak and burst labels.
        /// </summary>
        private static string flowIQx2xxWaterInfoBitsToString(int WaterInfoBits)
        {
            string result = "";

            if (WaterInfoBits == 0)
            {
                return result;
            }


            char[] charCode = (Convert.ToString(WaterInfoBits, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_Dry + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_V1Reverse + ", ";
            }


            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_Leak + ", ";
            }


            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_Burst + ", ";
            }


            // "5" 4
            if (charCode[4] == '1')
            {
                result += Resources.InfoCode_Tamper + ", ";
            }


            // "6" 5
            if (charCode[5] == '1')
            {
                result += Resources.InfoCode_LowBattery + ", ";
            }


            // "7" 6
            if (charCode[6] == '1')
            {
                result += Resources.InfoCode_TAmbientLow + ", ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_TAmbientHigh + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_V1AboveQ4 + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_InternalError + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += "Reserved, ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Reserved, ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Reserved, ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reserved, ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += "Reserved, ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += Resources.InfoCode_TamperDisplay + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        public static string flowIQx2xxInfoBitsHourCounterToString(string InfoBitsHourCounter)
        {
            long info;
            try
            {
                // The hour-counter value is 48 bits wide, so it is parsed as long and padded to
                // fifteen digits, the length of 2^48 = 281474976710656.
                info = Convert.ToInt64(InfoBitsHourCounter.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = flowIQx2xxInfoBitsHourCounterToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(15, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(15, '0');
            }
        }

        /// <summary>
        /// Splits a 48-bit value into sixteen 3-bit duration fields. Field i occupies bits 3i to
        /// 3i+2 and carries the same name as bit i of the water info word. Only non-zero fields are
        /// listed, each as the name followed by a range of hours or days. Example: 2 sets bit 1, so
        /// field 0 reads "010" and gives the dry label with ": 9-24 " and the hours text.
        /// </summary>
        private static string flowIQx2xxInfoBitsHourCounterToString(long InfoBitsHourCounter)
        {
            string result = "";
            //Warning information is of no sence
            if (InfoBitsHourCounter == 0)
            {
                return result;
            }

            // Padding to 48 digits guarantees that index 3*15+2 = 47 exists for small values. The
            // reversal then puts bit n at charCode[n].
            char[] charCode = (Convert.ToString(InfoBitsHourCounter, 2).PadLeft(48, '0')).ToCharArray();
            Array.Reverse(charCode);

            for (int i = 0; i < 16; i++)
            {

                string s = "";
                switch (i)
                {
                    case 0:
                        s = Resources.InfoCode_Dry;
                        break;
                    case 1:
                        s = Resources.InfoCode_V1Reverse;
                        break;
                    case 2:
                        s = Resources.InfoCode_Leak;
                        break;
                    case 3:
                        s = Resources.InfoCode_Burst;
                        break;
                    case 4:
                        s = Resources.InfoCode_Tamper;
                        break;
                    case 5:
                        s = Resources.InfoCode_LowBattery;
                        break;
                    case 6:
                        s = Resources.InfoCode_TAmbientLow;
                        break;
                    case 7:
                        s = Resources.InfoCode_TAmbientHigh;
                        break;
                    case 8:
                        s = Resources.InfoCode_V1AboveQ4;
                        break;
                    case 9:
                        s = Resources.InfoCode_InternalError;
                        break;
                    case 10:
                        s = "Reserved";
                        break;
                    case 11:
                        s = "Reserved";
                        break;
                    case 12:
                        s = "Reserved";
                        break;
                    case 13:
                        s = "Reserved";
                        break;
                    case 14:
                        s = "Reserved";
                        break;
                    case 15:
                        s = Resources.InfoCode_TamperDisplay;
                        break;
                }

                // The key is read from the highest bit of the field down. If bits 3i+2, 3i+1 and
                // 3i are 1, 0 and 0, the key is "100" and selects the 4-to-7-days text. A key of
                // "000" hits the default branch, which clears the name so that the condition is
                // omitted.
                switch (charCode[3 * i + 2].ToString() + charCode[3 * i + 1].ToString() + charCode[3 * i].ToString())
                {
                    case "001":
                        s += ": 1-8 " + Resources.Hours;
                        break;
                    case "010":
                        s += ": 9-24 " + Resources.Hours;
                        break;
                    case "011":
                        s += ": 2-3 " + Resources.Days;
                        break;
                    case "100":
                        s += ": 4-7 " + Resources.Days;
                        break;
                    case "101":
                        s += ": 8-14 " + Resources.Days;
                        break;
                    case "110":
                        s += ": 15-21 " + Resources.Days;
                        break;
                    case "111":
                        s += ": 22-31 " + Resources.Days;
                        break;
                    default:
                        s = "";
                        break;
                }

                if (s != "")
                {
                    result += s + ", ";
                }
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }
        /// <summary>
        /// Delegates to the MC403 status-of-operation formatter, so flowIQx2xx words use the same
        /// five-digit display and bit labels.
        /// </summary>
        public static string flowIQx2xxSWDStatusOfOperationToString(string SWDStatusOfOperation)
        {
            return MC403SWDStatusOfOperation(SWDStatusOfOperation);
        }
        /// <summary>
        /// Delegates to the MC403 interval logger quality formatter, with the same three-digit
        /// display and clock-adjustment bits.
        /// </summary>
        public static string flowIQx2xxIntervalLoggerDataQualityToString(string IntervalLoggerDataQuality)
        {
            return MC403IntervalLoggerDataQuality(IntervalLoggerDataQuality);
        }

        /// <summary>
        /// Passes through flowIQx2xxInfoToString to MC21InfoCodeToString, so KWM info codes decode
        /// exactly like MC21 codes.
        /// </summary>
        public static string KWMInfoToString(string Info)
        {
            return flowIQx2xxInfoToString(Info);
        }

        public static string KWMWaterInfoBitsToString(string WaterInfoBits)
        {
            int info;
            try
            {
                // KWM water info words are parsed as int and padded to five digits for the sixteen
                // bits decoded by the private overload.
                info = Convert.ToInt32(WaterInfoBits.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = KWMWaterInfoBitsToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(5, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(5, '0');
            }
        }

        /// <summary>
        /// Matches the flowIQx2xx water word for bits 0 to 9 and 15, but gives meaning to bits 10
        /// to 14. Bits 10 and 12 both add the literal "NDR", bit 11 adds the no-consumption label,
        /// bit 13 the EEPROM failure label and bit 14 the hardware failure label. Example: 2048
        /// (0x0800) returns only the no-consumption label.
        /// </summary>
        private static string KWMWaterInfoBitsToString(int WaterInfoBits)
        {
            string result = "";

            if (WaterInfoBits == 0)
            {
                return result;
            }


            char[] charCode = (Convert.ToString(WaterInfoBits, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            //WMR3-075421_08
            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_Dry + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_V1Reverse + ", ";
            }


            // "3" 2
            if (charCode[2] == '1')
            {
                result += Resources.InfoCode_Leak + ", ";
            }


            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_Burst + ", ";
            }


            // "5" 4
            if (charCode[4] == '1')
            {
                result += Resources.InfoCode_Tamper + ", ";
            }


            // "6" 5
            if (charCode[5] == '1')
            {
                result += Resources.InfoCode_LowBattery + ", ";
            }


            // "7" 6
            if (charCode[6] == '1')
            {
                result += Resources.InfoCode_TAmbientLow + ", ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_TAmbientHigh + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_V1AboveQ4 + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_InternalError + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += "NDR, ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += Resources.InfoCode_NoConsumption + ", ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += "NDR, ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += Resources.InfoCode_EepromFailure + ", ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += Resources.InfoCode_HardwareFailure + ", ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += Resources.InfoCode_TamperDisplay + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        public static string KWMInfoBitsHourCounterToString(string InfoBitsHourCounter)
        {
            long info;
            try
            {
                // Parsed as long and padded to fifteen digits, like the flowIQx2xx hour counter,
                // because the value spans 48 bits.
                info = Convert.ToInt64(InfoBitsHourCounter.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = KWMInfoBitsHourCounterToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(15, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(15, '0');
            }
        }

        /// <summary>
        /// Uses the same sixteen-field, 48-bit duration layout as the flowIQx2xx counter; only the
        /// names for fields 10 to 14 differ, following the KWM water word. Example: 2^33 =
        /// 8589934592 sets the low bit of field 11 and gives the no-consumption label with ": 1-8 "
        /// and the hours text.
        /// </summary>
        private static string KWMInfoBitsHourCounterToString(long InfoBitsHourCounter)
        {
            string result = "";
            //Warning information is of no sence
            if (InfoBitsHourCounter == 0)
            {
                return result;
            }

            char[] charCode = (Convert.ToString(InfoBitsHourCounter, 2).PadLeft(48, '0')).ToCharArray();
            Array.Reverse(charCode);

            for (int i = 0; i < 16; i++)
            {

                string s = "";
                switch (i)
                {
                    case 0:
                        s = Resources.InfoCode_Dry;
                        break;
                    case 1:
                        s = Resources.InfoCode_V1Reverse;
                        break;
                    case 2:
                        s = Resources.InfoCode_Leak;
                        break;
                    case 3:
                        s = Resources.InfoCode_Burst;
                        break;
                    case 4:
                        s = Resources.InfoCode_Tamper;
                        break;
                    case 5:
                        s = Resources.InfoCode_LowBattery;
                        break;
                    case 6:
                        s = Resources.InfoCode_TAmbientLow;
                        break;
                    case 7:
                        s = Resources.InfoCode_TAmbientHigh;
                        break;
                    case 8:
                        s = Resources.InfoCode_V1AboveQ4;
                        break;
                    case 9:
                        s = Resources.InfoCode_InternalError;
                        break;
                    case 10:
                        s = "NDR";
                        break;
                    case 11:
                        s = Resources.InfoCode_NoConsumption;
                        break;
                    case 12:
                        s = "NDR";
                        break;
                    case 13:
                        s = Resources.InfoCode_EepromFailure;
                        break;
                    case 14:
                        s = Resources.InfoCode_HardwareFailure;
                        break;
                    case 15:
                        s = Resources.InfoCode_TamperDisplay;
                        break;
                }

                // Field i's three bits become a binary key, highest bit first. Any non-zero key
                // appends a duration, and "000" clears the name so that the field is skipped.
                switch (charCode[3 * i + 2].ToString() + charCode[3 * i + 1].ToString() + charCode[3 * i].ToString())
                {
                    case "001":
                        s += ": 1-8 " + Resources.Hours;
                        break;
                    case "010":
                        s += ": 9-24 " + Resources.Hours;
                        break;
                    case "011":
                        s += ": 2-3 " + Resources.Days;
                        break;
                    case "100":
                        s += ": 4-7 " + Resources.Days;
                        break;
                    case "101":
                        s += ": 8-14 " + Resources.Days;
                        break;
                    case "110":
                        s += ": 15-21 " + Resources.Days;
                        break;
                    case "111":
                        s += ": 22-31 " + Resources.Days;
                        break;
                    default:
                        s = "";
                        break;
                }

                if (s != "")
                {
                    result += s + ", ";
                }
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }
        /// <summary>
        /// Passes through the flowIQx2xx wrapper to the MC403 status-of-operation formatter.
        /// </summary>
        public static string KWMSWDStatusOfOperationToString(string SWDStatusOfOperation)
        {
            return flowIQx2xxSWDStatusOfOperationToString(SWDStatusOfOperation);
        }
        /// <summary>
        /// Passes through the flowIQx2xx wrapper to the MC403 interval logger quality formatter.
        /// </summary>
        public static string KWMIntervalLoggerDataQualityToString(string IntervalLoggerDataQuality)
        {
            return flowIQx2xxIntervalLoggerDataQualityToString(IntervalLoggerDataQuality);
        }
        public static string ValveInfoCodeToString(string infoString)
        {
            int info;
            try
            {
                // Valve info codes are padded to three digits, which fits the seven bits decoded
                // by the private overload (at most 127).
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = ValveInfoCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(3, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Bits 0 to 6 each add one valve label in bit order; bits 7 and up are ignored. Example:
        /// 20 (0x14) gives the valve-error label and then the battery-low label.
        /// </summary>
        private static string ValveInfoCodeToString(int code)
        {
            string result = "";
            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            if ((code & 0b1) > 0)
            {
                result += Resources.InfoCode_TamperMechanical + ", ";
            }
            if ((code & 0b10) > 0)
            {
                result += Resources.InfoCode_TamperMagnet + ", ";
            }
            if ((code & 0b100) > 0)
            {
                result += Resources.InfoCode_ValveError + ", ";
            }
            if ((code & 0b1000) > 0)
            {
                result += Resources.InfoCode_ValveExcessiveUse + ", ";
            }
            if ((code & 0b10000) > 0)
            {
                result += Resources.InfoCode_BatteryLow + ", ";
            }

            if ((code & 0b100000) > 0)
            {
                result += Resources.InfoCode_TemperatureLow + ", ";
            }

            if ((code & 0b1000000) > 0)
            {
                result += Resources.InfoCode_TemperatureHigh + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        public static string ValveInfoBitsHourCounterToString(string infoString)
        {
            int info;
            try
            {
                // Valve hour counters are parsed as int and padded to seven digits before the
                // private overload splits them into 3-bit fields.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = ValveInfoBitsHourCounterToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(7, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(7, '0');
            }
        }

        /// <summary>
        /// Ten 3-bit duration fields cover bits 0 to 29. Field i carries the same name as bit i of
        /// the valve info code, and fields 7 to 9 are named "Reserved". Example: 56 (0b111000) sets
        /// field 1 to "111" and gives the magnet tamper label with ": 22-31 " and the days text.
        /// </summary>
        private static string ValveInfoBitsHourCounterToString(int InfoBitsHourCounter)
        {
            string result = "";
            //Warning information is of no sence
            if (InfoBitsHourCounter == 0)
            {
                return result;
            }

            // Padding to 30 digits makes index 3*9+2 = 29 valid for small values, so the loop over
            // ten fields stays inside the array.
            char[] charCode = (Convert.ToString(InfoBitsHourCounter, 2).PadLeft(30, '0')).ToCharArray();
            Array.Reverse(charCode);

            for (int i = 0; i < 10; i++)
            {

                string s = "";
                switch (i)
                {
                    case 0:
                        s = Resources.InfoCode_TamperMechanical;
                        break;
                    case 1:
                        s = Resources.InfoCode_TamperMagnet;
                        break;
                    case 2:
                        s = Resources.InfoCode_ValveError;
                        break;
                    case 3:
                        s = Resources.InfoCode_ValveExcessiveUse;
                        break;
                    case 4:
                        s = Resources.InfoCode_BatteryLow;
                        break;
                    case 5:
                        s = Resources.InfoCode_TemperatureLow;
                        break;
                    case 6:
                        s = Resources.InfoCode_TemperatureHigh;
                        break;
                    case 7:
                        s = "Reserved";
                        break;
                    case 8:
                        s = "Reserved";
                        break;
                    case 9:
                        s = "Reserved";
                        break;
                }

                switch (charCode[3 * i + 2].ToString() + charCode[3 * i + 1].ToString() + charCode[3 * i].ToString())
                {
                    case "001":
                        s += ": 1-8 " + Resources.Hours;
                        break;
                    case "010":
                        s += ": 9-24 " + Resources.Hours;
                        break;
                    case "011":
                        s += ": 2-3 " + Resources.Days;
                        break;
                    case "100":
                        s += ": 4-7 " + Resources.Days;
                        break;
                    case "101":
                        s += ": 8-14 " + Resources.Days;
                        break;
                    case "110":
                        s += ": 15-21 " + Resources.Days;
                        break;
                    case "111":
                        s += ": 22-31 " + Resources.Days;
                        break;
                    default:
                        s = "";
                        break;
                }

                if (s != "")
                {
                    result += s + ", ";
                }
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }

        public static string LastConfigurationSourceToString(string infoString)
        {
            int info = 0;
            try
            {
                // This is an enumerated value, not a bit field, so no padding is applied. Because
                // 0 has its own label, both "0" and unparsable text come out as "0 - " followed by
                // the none label.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch { info = 0; };
            string s = LastConfigurationSourceToString(info);
            if (s != "")
                return info.ToString() + " - " + s;
            else
                return info.ToString();
        }


        /// <summary>
        /// Maps the four known source values 0 to 3 to labels. Any other number returns an empty
        /// string, and the caller prints the bare number.
        /// </summary>
        private static string LastConfigurationSourceToString(int code)
        {
            switch (code)
            {
                case 0:
                    return Resources.InfoCode_None;
                case 1:
                    return Resources.InfoCode_FileWithError;
                case 2:
                    return Resources.InfoCode_FileWithoutError;
                case 3:
                    return Resources.InfoCode_SetupLoop;
                default:
                    return "";
            }
        }

        public static string ValveErrorCodeToString(string infoString)
        {
            int info;
            try
            {
                // Valve error words are displayed padded to eight digits, although the private
                // overload reads only sixteen bits.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch
            {
                info = 0;
            }
            string s = ValveErrorCodeToString(info);
            if (s != "")
            {
                return info.ToString().PadLeft(8, '0') + " - " + s;
            }
            else
            {
                return info.ToString().PadLeft(8, '0');
            }
        }

        /// <summary>
        /// Bits 0 to 9, 14 and 15 name valve faults, and bits 10 to 13 add "Reserved". Example:
        /// 33280 (0x8200) gives the valve-jammed label and then the not-calibrated label.
        /// </summary>
        private static string ValveErrorCodeToString(int code)
        {
            string result = "";
            //Warning information is of no sence
            if (code == 0)
            {
                return result;
            }

            char[] charCode = (Convert.ToString(code, 2).PadLeft(16, '0')).ToCharArray();
            Array.Reverse(charCode);

            // "1" 0
            if (charCode[0] == '1')
            {
                result += Resources.InfoCode_Timeout + ", ";
            }

            // "2" 1
            if (charCode[1] == '1')
            {
                result += Resources.InfoCode_PositionNotFound + ", ";
            }

            // "3" 2
            if (charCode[2] == '1')
            {

                result += Resources.InfoCode_InvalidPositionDetected + ", ";
            }

            // "4" 3
            if (charCode[3] == '1')
            {
                result += Resources.InfoCode_InvalidPositionDetectedCritical + ", ";

            }

            // "5" 4
            if (charCode[4] == '1')
            {
                result += Resources.InfoCode_InvalidCapacitiveSenseValues + ", ";
            }

            // "6" 5
            if (charCode[5] == '1')
            {
                result += Resources.InfoCode_InvalidCapacitiveSenseValuesCritical + ", ";
            }

            // "7" 6
            if (charCode[6] == '1')
            {
                result += Resources.InfoCode_SupplyVoltageLow + ", ";
            }

            // "8" 7
            if (charCode[7] == '1')
            {
                result += Resources.InfoCode_SupplyVoltageLowCritically + ", ";
            }

            // "9" 8
            if (charCode[8] == '1')
            {
                result += Resources.InfoCode_ValveStoppedByUser + ", ";
            }

            // "10" 9
            if (charCode[9] == '1')
            {
                result += Resources.InfoCode_ValveIsJammed + ", ";
            }

            // "11" 10
            if (charCode[10] == '1')
            {
                result += "Reserved, ";
            }

            // "12" 11
            if (charCode[11] == '1')
            {
                result += "Reserved, ";
            }

            // "13" 12
            if (charCode[12] == '1')
            {
                result += "Reserved, ";
            }

            // "14" 13
            if (charCode[13] == '1')
            {
                result += "Reserved, ";
            }

            // "15" 14
            if (charCode[14] == '1')
            {
                result += Resources.InfoCode_MechanicalAssemblyError + ", ";
            }

            // "16" 15
            if (charCode[15] == '1')
            {
                result += Resources.InfoCode_ValveNotCalibrated + ", ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }
        public static string ValveModeToString(string infoString)
        {
            int info = 0;
            try
            {
                // The mode value is printed without padding. Since mode 0 has a label, unparsable
                // text is shown as "0 - " with the open label, the same as a real 0.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch { info = 0; };
            string s = ValveModeToString(info);
            if (s != "")
                return info.ToString() + " - " + s;
            else
                return info.ToString();
        }

        /// <summary>
        /// Maps mode values 0 to 6 to labels. Any other value returns an empty string and is
        /// printed as the bare number.
        /// </summary>
        private static string ValveModeToString(int code)
        {
            switch (code)
            {
                case 0:
                    return Resources.InfoCode_Open;
                case 1:
                    return Resources.InfoCode_OpenWithValidationPressButtonToOpen;
                case 2:
                    return Resources.InfoCode_Closed;
                case 3:
                    return Resources.InfoCode_ThrottleBehaviourDependingOnThrottleModeConfiguration;
                case 4:
                    return Resources.InfoCode_ManualGoToSpecifiedConfiguredAngle;
                case 5:
                    return Resources.InfoCode_EnduranceEnduranceTest;
                case 6:
                    return Resources.InfoCode_ProductionModeUsedToCalibrateValve;
                default:
                    return "";
            }
        }

        public static string ValveStatusToString(string infoString)
        {
            int info = 0;
            try
            {
                // Padded to two digits to fit the 0 to 14 range. Unparsable text shows as "00 - "
                // with the open label, because 0 is a labelled status.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch { info = 0; };
            string s = ValveStatusToString(info);
            if (s != "")
                return info.ToString().PadLeft(2, '0') + " - " + s;
            else
                return info.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Maps status values 0 to 14 to labels. Values outside that range return an empty string
        /// and print as the bare padded number, so 15 gives "15".
        /// </summary>
        private static string ValveStatusToString(int code)
        {
            switch (code)
            {
                case 0:
                    return Resources.InfoCode_Open;
                case 1:
                    return Resources.InfoCode_Closed;
                case 2:
                    return Resources.InfoCode_Opening;
                case 3:
                    return Resources.InfoCode_Closing;
                case 4:
                    return Resources.InfoCode_ClosedWaitingToOpen;
                case 5:
                    return Resources.InfoCode_ThrottleOpen;
                case 6:
                    return Resources.InfoCode_ThrottleClosed;
                case 7:
                    return Resources.InfoCode_ThrottleOpening;
                case 8:
                    return Resources.InfoCode_ThrottleClosing;
                case 9:
                    return Resources.InfoCode_ClosedWaitingToThrottle;
                case 10:
                    return Resources.InfoCode_AtSetpoint;
                case 11:
                    return Resources.InfoCode_GoingToSetPoint;
                case 12:
                    return Resources.InfoCode_Antiscaling;
                case 13:
                    return Resources.InfoCode_Calibrating;
                case 14:
                    return Resources.InfoCode_CalibrationIdle;
                default:
                    return "";
            }
        }

        public static string ValveIntervalLoggerDataQuality(string infoString)
        {
            int info = 0;
            try
            {
                // Uses the same three-digit display as the meter interval logger quality
                // formatters, because the private overload reads only eight bits.
                info = Convert.ToInt32(infoString.Split(' ')[0]);
            }
            catch { info = 0; };
            string s = ValveIntervalLoggerDataQuality(info);
            if (s != "")
                return info.ToString().PadLeft(3, '0') + " - " + s;
            else
                return info.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// Same clock-adjustment bit layout as the meter logger quality decoders. Example: 24
        /// (0x18) sets bits 3 and 4 and gives the over-1-hour label followed by the forward label.
        /// </summary>
        private static string ValveIntervalLoggerDataQuality(int code)
        {
            string result = "";

            if (code == 0)
            {
                return result;
            }

            if ((code & 0b1) > 0)
            {
                result += Resources.InfoCode_ClockSetLessThan7Sec + ", ";
            }
            if ((code & 0b10) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween7SecAnd6Min + ", ";
            }
            if ((code & 0b100) > 0)
            {
                result += Resources.InfoCode_ClockSetBetween6MinAnd1Hour + ", ";
            }
            if ((code & 0b1000) > 0)
            {
                result += Resources.InfoCode_ClockSetMoreThan1Hour + ", ";
            }
            if ((code & 0b10000) > 0)
            {
                result += Resources.InfoCode_ClockSetForward + ", ";
            }
            if ((code & 0b100000) > 0)
            {
                result += Resources.InfoCode_ClockSetBackward + ", ";
            }
            if ((code & 0b1000000) > 0)
            {
                result += "Reserved, ";
            }
            if ((code & 0b10000000) > 0)
            {
                result += "Reserved, ";
            }

            if (result.Length < 3)
            {
                return result;
            }
            else
            {
                return result.Remove(result.Length - 2);
            }
        }
        /// <summary>
        /// Shared type-number string read by FixErrorInFlowValue. It is public and static and
        /// starts empty, which keeps flow scaling off until a caller assigns a type number that
        /// starts with "031" and has at least eight characters.
        /// </summary>
        public static string TypeNoMc31 = "";
    }
}
