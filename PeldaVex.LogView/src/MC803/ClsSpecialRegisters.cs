/*
 * Implements ISpecialRegisters for the MC803 tabs, with the same structure as the MC603 version.
 * UpdateDataRow replaces coded cells with readable text through the MC803 converters in clsUtils,
 * including one extra column, r000618. JoinRegisters formats four register values as one
 * hyphenated string.
 */
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PeldaVex.LogView.MC803
{
    class ClsSpecialRegisters : ISpecialRegisters
    {
        /// <summary>
        /// Explicit interface implementation, so it is reached only through an ISpecialRegisters
        /// reference.
        /// </summary>
        bool ISpecialRegisters.UseRegisterFilter => true;

        /// <summary>
        /// Changes the row in place and returns nothing. The columns are handled one after another,
        /// and each is skipped when it is absent or DBNull.
        /// </summary>
        public void UpdateDataRow(DataRow row)
        {
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099"))
            {
                // The cast to string fails if the cell holds a value of another type, so the column
                // is expected to hold text; DBNull is skipped by the check.
                row["r000099"] = clsUtils.MC803InfoCodeToString((string)row["r000099"]);
            }

            if (row.Table.Columns.Contains("r000369") && !row.IsNull("r000369"))
            {
                row["r000369"] = clsUtils.MC803InfoBitCodeToString((string)row["r000369"]);
            }

            if (row.Table.Columns.Contains("r000394") && !row.IsNull("r000394"))
            {
                row["r000394"] = clsUtils.LastConfigurationSourceToString((string)row["r000394"]);
            }

            if (row.Table.Columns.Contains("r000375") && !row.IsNull("r000375"))
            {
                row["r000375"] = clsUtils.MC803SWDStatusOfOperation((string)row["r000375"]);
            }

            if (row.Table.Columns.Contains("r000338") && !row.IsNull("r000338"))
            {
                row["r000338"] = clsUtils.MC803IntervalLoggerDataQuality((string)row["r000338"]);
            }

            // This step exists only for this meter family; the MC603 version has no r000618
            // conversion.
            if (row.Table.Columns.Contains("r000618") && !row.IsNull("r000618"))
            {
                row["r000618"] = clsUtils.MC803PTTypeToString((string)row["r000618"]);
            }
        }

        /// <summary>
        /// Anything other than rule 0 with exactly four values returns an empty string.
        /// </summary>
        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            if (ruleNumber != 0 || values.Count != 4)
                return "";

            // Each value is zero-padded to 8, 8, 6 and 4 characters with invariant formatting,
            // which gives 26 characters when every value fits its width.
            string class_nr = values[0].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0') + values[1].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0')
                              + values[2].ToString(CultureInfo.InvariantCulture).PadLeft(6, '0') + values[3].ToString(CultureInfo.InvariantCulture).PadLeft(4, '0');

            // A 26-character string is split into 14 hyphen-separated groups of
            // 1,1,3,3,2,2,2,1,1,1,2,2,1,4 characters; any other length is returned unsplit. For
            // example, 1, 2, 3 and 4 give 00000001000000020000030004, which becomes
            // 0-0-000-001-00-00-00-0-2-0-00-00-3-0004.
            if (class_nr.Length == 26)
                class_nr = class_nr.Substring(0, 1) + "-" + class_nr.Substring(1, 1) + "-" + class_nr.Substring(2, 3) + "-" + class_nr.Substring(5, 3) +
                           "-" + class_nr.Substring(8, 2) + "-" + class_nr.Substring(10, 2) + "-" + class_nr.Substring(12, 2) + "-" + class_nr.Substring(14, 1) + 
                           "-" + class_nr.Substring(15, 1) + "-" + class_nr.Substring(16, 1) + "-" + class_nr.Substring(17, 2) + "-" + class_nr.Substring(19, 2) + 
                           "-" + class_nr.Substring(21, 1) + "-" + class_nr.Substring(22, 4);

            return class_nr;
        }
    }    
}
