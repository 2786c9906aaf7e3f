/*
 * Defines two MULTICAL 302 models and their register hooks. MC302 and MC302Zenvoria differ only in
 * display name and accepted meter types, and both use this namespace's ClsMeters tab list with
 * protected logger address 0. ClsSpecialRegisters turns the info-code column into text through
 * clsUtils.MC302InfoCodeToString. For rule 0 it joins two register values into a hyphenated
 * European serial number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC302
{
    public class MC302 : LogViewMeter
    {
        public MC302(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 302";
            MeterShortName = "MC302";
            // Shares the MC302 data folder with MC302Zenvoria, so logs from both models land in
            // the same place.
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\MC302";
            Loggers = ClsMeters.GetTabList();
            // MC302Zenvoria takes the neighbouring range 6401 to 6403.
            SupportedMeterTypes = new List<ushort>{6145, 6146, 6147};
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC302.png";
        }
    }

    public class MC302Zenvoria : LogViewMeter
    {
        public MC302Zenvoria(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 302Zenvoria";
            MeterShortName = "MC302";
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\MC302";
            Loggers = ClsMeters.GetTabList();
            SupportedMeterTypes = new List<ushort>{6401, 6402, 6403};
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC302.png";
        }
    }

    class ClsSpecialRegisters : ISpecialRegisters
    {
        public bool UseRegisterFilter { get; } = true;

        public void UpdateDataRow(DataRow row)
        {
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099"))
            {
                //Info codes
                row["r000099"] = clsUtils.MC302InfoCodeToString((string)row["r000099"]);//info code - 000099
            }
        }

        /// <summary>
        /// Rule 0 with exactly two values yields the serial number; any other rule or count gives
        /// an empty string.
        /// </summary>
        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            if (ruleNumber == 0)
            {
                // European serial meter number
                if (values.Count == 2)
                {
                    // Pads the first value to 5 digits and the second to 8. For example, values 12
                    // and 3456789 give "00012" + "03456789" = "0001203456789".
                    string euroSerialMeterNo =
                        values[0].ToString(CultureInfo.InvariantCulture).PadLeft(5, '0') +
                        values[1].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0');

                    // A value wider than its padding, or one printed with decimal places, makes
                    // the string longer than 13 characters, and it is then returned without
                    // hyphens.
                    if (euroSerialMeterNo.Length == 13)
                    {
                        // Splits the digits into groups of 1, 1, 3, 1, 1, 1, 2 and 3, so the
                        // example becomes "0-0-012-0-3-4-56-789".
                        euroSerialMeterNo =
                            euroSerialMeterNo.Substring(0, 1) + "-" +
                            euroSerialMeterNo.Substring(1, 1) + "-" +
                            euroSerialMeterNo.Substring(2, 3) + "-" +
                            euroSerialMeterNo.Substring(5, 1) + "-" +
                            euroSerialMeterNo.Substring(6, 1) + "-" +
                            euroSerialMeterNo.Substring(7, 1) + "-" +
                            euroSerialMeterNo.Substring(8, 2) + "-" +
                            euroSerialMeterNo.Substring(10, 3);
                    }

                    return euroSerialMeterNo;
                }
            }

            return "";
        }
    }
}
