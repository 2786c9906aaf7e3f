/*
 * Adds to Mc21Standard a step that reads the meter's type number into the shared static
 * clsUtils.TypeNoMc31. The base class never calls UpdateTypeNo; the flowIQ 3100 classes call it
 * from their own UpdateMediaAndAmbientTemp.
 */
using System;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC21
{
    public abstract class Mc31Standard : Mc21Standard
    {
        protected Mc31Standard(ClsMain loggerInteraction, String meterName, string meterNameShort, string dataDir)
            : base(loggerInteraction, meterName, meterNameShort, dataDir)
        {
        }

        /// <summary>
        /// Read and save Meter type
        /// </summary>
        public void UpdateTypeNo()
        {
            // Cleared first, so a failed read leaves an empty value rather than the previous
            // meter's.
            Common.clsUtils.TypeNoMc31 = "";//Reset

            List<byte> v;
            string err, errMsg;
            if (_loggerInteraction.ReadEeprom(0x3F, 0x01E0, 11, out v, out err, out errMsg))
            {
                // The byte list is reversed before conversion, so the last byte read becomes the
                // first character.
                v.Reverse();
                foreach (byte unused in v)
                {
                    char ch = Convert.ToChar(unused);
                    Common.clsUtils.TypeNoMc31 += ch.ToString();
                }
            }
            // Any result other than exactly 11 characters, including one from a failed read, ends
            // as an empty string.
            if (Common.clsUtils.TypeNoMc31.Length != 11) Common.clsUtils.TypeNoMc31 = "";
        }

    }
}
