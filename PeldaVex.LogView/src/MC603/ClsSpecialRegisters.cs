/*
 * Implements ISpecialRegisters for the MC603 tabs. UpdateDataRow rewrites coded cells of a row
 * into readable text through clsUtils converters. JoinRegisters merges four numeric register
 * values into one hyphenated string.
 */
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PeldaVex.LogView.MC603
{
    class ClsSpecialRegisters : ISpecialRegisters
    {
        /// <summary>
        /// Explicit interface implementation, so the value is reachable only through an
        /// ISpecialRegisters reference, and it is always true.
        /// </summary>
        bool ISpecialRegisters.UseRegisterFilter => true;

        /// <summary>
        /// Changes the row in place. Each column is converted only when the row's table has it and
        /// the cell is not DBNull, and the cast then expects the cell to hold text.
        /// </summary>
        public void UpdateDataRow(DataRow row)
        {
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099"))
            {
                row["r000099"] = clsUtils.MC603InfoCodeToString((string)row["r000099"]);
            }

            if (row.Table.Columns.Contains("r000369") && !row.IsNull("r000369"))
            {
                row["r000369"] = clsUtils.MC603InfoBitCodeToString((string)row["r000369"]);
            }

            if (row.Table.Columns.Contains("r000394") && !row.IsNull("r000394"))
            {
                row["r000394"] = clsUtils.LastConfigurationSourceToString((string)row["r000394"]);
            }

            if (row.Table.Columns.Contains("r000375") && !row.IsNull("r000375"))
            {
                row["r000375"] = clsUtils.MC603SWDStatusOfOperation((string)row["r000375"]);
            }

            if (row.Table.Columns.Contains("r000338") && !row.IsNull("r000338"))
            {
                row["r000338"] = clsUtils.MC603IntervalLoggerDataQuality((string)row["r000338"]);
            }
        }

        /// <summary>
        /// Only rule 0 with exactly four values is handled; any other input returns an empty
        /// string.
        /// </summary>
        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            if (ruleNumber != 0 || values.Count != 4)
                return "";

            // Each value is written with invariant formatting and left-padded with zeros to 8, 8,
            // 6 and 4 characters, 26 in all. PadLeft never shortens, so a wider value, a sign or a
            // decimal point changes the total length.
            string class_nr = values[0].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0') + values[1].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0')
                              + values[2].ToString(CultureInfo.InvariantCulture).PadLeft(6, '0') + values[3].ToString(CultureInfo.InvariantCulture).PadLeft(4, '0');

            // Only a 26-character string is split, into groups of 1,1,3,3,2,2,2,1,1,1,2,2,1,4
            // characters; any other length comes back unsplit. For example, 12345678, 1, 23 and 5
            // give 12345678000000010000230005, which becomes
            // 1-2-345-678-00-00-00-0-1-0-00-02-3-0005.
            if (class_nr.Length == 26)
                class_nr = class_nr.Substring(0, 1) + "-" + class_nr.Substring(1, 1) + "-" + class_nr.Substring(2, 3) + "-" + class_nr.Substring(5, 3) +
                           "-" + class_nr.Substring(8, 2) + "-" + class_nr.Substring(10, 2) + "-" + class_nr.Substring(12, 2) + "-" + class_nr.Substring(14, 1) + 
                           "-" + class_nr.Substring(15, 1) + "-" + class_nr.Substring(16, 1) + "-" + class_nr.Substring(17, 2) + "-" + class_nr.Substring(19, 2) + 
                           "-" + class_nr.Substring(21, 1) + "-" + class_nr.Substring(22, 4);

            return class_nr;
        }
    }    
}
