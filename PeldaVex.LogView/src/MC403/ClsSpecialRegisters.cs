/*
 * Converts raw MC403 register values in a log row to readable text and joins four register values
 * into one dashed number. UpdateDataRow rewrites up to five columns in place, each only when it is
 * present and not null. JoinRegisters sends rule 0 to RuleNumber1 and returns an empty string for
 * other rules. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC403
{
    class ClsSpecialRegisters : ISpecialRegisters
    {
        #region Implementation of ISpecialRegisters

        public bool UseRegisterFilter
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Update data row for special registers such as Hex strings etc.
        /// </summary>
        public void UpdateDataRow(DataRow row)
        {
            // Each column is converted on its own. A value of any type other than string makes the
            // cast throw.
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099"))
            {
                row["r000099"] = clsUtils.MC403InfoCodeToString((string)row["r000099"]);
            }
            if (row.Table.Columns.Contains("r000369") && !row.IsNull("r000369"))
            {
                row["r000369"] = clsUtils.MC403InfoBitCodeToString((string)row["r000369"]);
            }

            if (row.Table.Columns.Contains("r000394") && !row.IsNull("r000394"))
            {
                row["r000394"] = clsUtils.LastConfigurationSourceToString((string)row["r000394"]);
            }

            if (row.Table.Columns.Contains("r000375") && !row.IsNull("r000375"))
            {
                row["r000375"] = clsUtils.MC403SWDStatusOfOperation((string)row["r000375"]);
            }

            if (row.Table.Columns.Contains("r000338") && !row.IsNull("r000338"))
            {
                row["r000338"] = clsUtils.MC403IntervalLoggerDataQuality((string)row["r000338"]);
            }
        }

        /// <summary>
        /// Special rule which is used to join registers. 
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="ruleNumber">The rule number.</param>
        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            // Only rule 0 is handled; every other rule number yields an empty string without
            // looking at the values.
            if (ruleNumber == 0)
            {
                return RuleNumber1(values);
            }
            return "";
        }

        /// <summary>
        /// Convert the JoinRegister into a string
        /// </summary>
        private static string RuleNumber1(List<decimal> values)
        {
            // Exactly four values are needed; any other count gives an empty string.
            if (values.Count != 4)
            {
                return "";
            }
            // Widths 8+8+5+4 give 25. Any part wider than its width lengthens the string and skips
            // the formatting below.
            string strMeterFunction = values[0].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0') + 
                                      values[1].ToString(CultureInfo.InvariantCulture).PadLeft(8, '0') + 
                                      values[2].ToString(CultureInfo.InvariantCulture).PadLeft(5, '0') + 
                                      values[3].ToString(CultureInfo.InvariantCulture).PadLeft(4, '0');

            // The groups 1-1-3-3-2-2-2-1-1-2-2-1-4 cut across the value boundaries. Values 1, 2, 3
            // and 4 give "0000000100000002000030004" and then
            // "0-0-000-001-00-00-00-0-2-00-00-3-0004", with values[3] forming the last group.
            if (strMeterFunction.Length == 25)
            {
                strMeterFunction = strMeterFunction.Substring(0, 1) + "-" +
                                   strMeterFunction.Substring(1, 1) + "-" +
                                   strMeterFunction.Substring(2, 3) + "-" +
                                   strMeterFunction.Substring(5, 3) + "-" +
                                   strMeterFunction.Substring(8, 2) + "-" +
                                   strMeterFunction.Substring(10, 2) + "-" +
                                   strMeterFunction.Substring(12, 2) + "-" +
                                   strMeterFunction.Substring(14, 1) + "-" +
                                   strMeterFunction.Substring(15, 1) + "-" +
                                   strMeterFunction.Substring(16, 2) + "-" +
                                   strMeterFunction.Substring(18, 2) + "-" +
                                   strMeterFunction.Substring(20, 1) + "-" +
                                   strMeterFunction.Substring(21, 4);
            }
            return strMeterFunction;
        }
        #endregion
    }
}
