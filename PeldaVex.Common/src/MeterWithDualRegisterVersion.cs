/*
 * Reads two software versions and two checksums from addresses 63 and 255 through
 * MeterCommunication.GetData and joins each pair into one display text. Both overrides always
 * report success; failures show up only as shortened or empty text. GetSoftwareRevision also sets
 * FirmwareVersion, Version01 and Version02 from the first address's value.
 */
using System;
using System.Collections.Generic;
using Keystone.Utilities.Registers;
using Metertool.Localization;

namespace PeldaVex.Common
{
    public abstract class MeterWithDualRegisterVersion : Meter
    {
        protected MeterWithDualRegisterVersion(MeterCommunication loggerInteraction) : base(loggerInteraction)
        {
        }

        /// <summary>
        /// Register 346 is read at both addresses as 8-digit strings, whose digits 4-5 and 6-7 are
        /// the revision pair. For 12340205 and 56780103 the text is the software abbreviation, then
        /// ": 12340205/56780103 (B5A3)", and FirmwareVersion becomes 12340205.
        /// </summary>
        public override (bool, string) GetSoftwareRevision()
        {
            string returnValue = string.Empty;
            byte version1 = 0;
            byte version2 = 0;
            List<ushort> registers = new List<ushort>() { 346 };
            List<decimal> values2 = new List<decimal>(), values1 = new List<decimal>();
            string strValue1 = "";
            string strValue2 = "";
            bool success;
            // The second address is read only if the first succeeds.
            if (success = _loggerInteraction.GetData(63, registers, out values1, out _, out _))
                success = _loggerInteraction.GetData(255, registers, out values2, out _, out _);
            if (success)
                strValue1 = values1[0].ToString("F0").PadLeft(8, '0');
            if (success)
                strValue2 = values2[0].ToString("F0").PadLeft(8, '0');
            // Failed reads leave the strings empty, and a value over 8 digits gives a longer
            // string; both fall through to the shorter text below with the version fields reset to
            // 0.
            if ((strValue1.Length == 8) && (strValue2.Length == 8))
            {
                if (success)
                    success = byte.TryParse(strValue1.Substring(4, 2), out version1);
                if (success)
                    success = byte.TryParse(strValue1.Substring(6, 2), out version2);
                byte version1b = 0, version2b = 0;
                if (success)
                    success = byte.TryParse(strValue2.Substring(4, 2), out version1b);
                if (success)
                    success = byte.TryParse(strValue2.Substring(6, 2), out version2b);

                // A digit pair that does not parse leaves FirmwareVersion at 0 and the text empty,
                // yet the call still returns true.
                if (success)
                {
                    FirmwareVersion = Convert.ToUInt32(strValue1);
                    returnValue += Resources.SoftwareAbbreviation + ": " + strValue1 + "/" + strValue2 +
                                   " (" + _loggerInteraction.GetRevisionOnlyRevision(version1, version2) +
                                   _loggerInteraction.GetRevisionOnlyRevision(version1b, version2b) + ")";
                }
                else
                    FirmwareVersion = 0;
                // Only the first address's pair is stored, even if parsing stopped partway.
                Version01 = version1;
                Version02 = version2;
                return (true, returnValue);
            }
            version1 = 0;
            version2 = 0;
            Version01 = version1;
            Version02 = version2;
            // Starts with a newline and shows only the first value, which is empty when the reads
            // failed.
            returnValue += "\n" + Resources.SoftwareAbbreviation + ": " + strValue1;
            return (true, returnValue);
        }

        /// <summary>
        /// Reads register 154 at addresses 63 and 255. Each value prints as hex when its register
        /// length is 4 (e.g. 48879 gives "0xBEEF"), as a plain decimal otherwise, or as the loading
        /// text when it is 0. If either read fails or throws, only the CRC label and colon are
        /// returned.
        /// </summary>
        public override (bool, string) GetCrc()
        {
            string returnValue = Resources.CRC + ": ";
            try
            {
                List<ushort> registers = new List<ushort>() { 154 };

                if (_loggerInteraction.GetData(new List<byte>() { 63 }, registers, out var kmpRegister1, out _,
                    out _))
                    if (_loggerInteraction.GetData(new List<byte>() { 255 }, registers, out var kmpRegister2, out _,
                        out _))
                    {
                        if (KmpRegisterConversion.ConvertToDecimal(kmpRegister1[0]) != 0)
                        {
                            if (kmpRegister1[0].Length == 4)
                                returnValue += "0x" + Convert
                                                   .ToUInt32(KmpRegisterConversion
                                                       .ConvertToDecimal(kmpRegister1[0])).ToString("X2");
                            else
                                returnValue += KmpRegisterConversion.ConvertToDecimal(kmpRegister1[0]).ToString("F0");
                        }
                        else
                            returnValue += Resources.LoadingSoftwareCheckSum;

                        returnValue += "/";

                        if (KmpRegisterConversion.ConvertToDecimal(kmpRegister2[0]) != 0)
                        {
                            if (kmpRegister2[0].Length == 4)
                                returnValue += "0x" + Convert
                                                   .ToUInt32(KmpRegisterConversion
                                                       .ConvertToDecimal(kmpRegister2[0])).ToString("X2");
                            else
                                returnValue += KmpRegisterConversion.ConvertToDecimal(kmpRegister2[0]).ToString("F0");
                        }
                        else
                            returnValue += Resources.LoadingSoftwareCheckSum;

                        return (true, returnValue);
                    }

                return (true, returnValue);
            }
            catch
            {
                return (true, returnValue);
            }
        }
    }
}
