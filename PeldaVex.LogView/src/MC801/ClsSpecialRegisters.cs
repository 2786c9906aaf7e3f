/*
 * Implements ISpecialRegisters for the MC801 tabs. UpdateDataRow turns the text in columns r000099
 * and r000200 into readable strings when the column exists and the cell is not DBNull.
 * JoinRegisters returns an empty string for every input.
 */
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeldaVex.LogView.MC801
{
    class ClsSpecialRegisters : ISpecialRegisters
    {
        /// <summary>
        /// Public here, unlike the explicit implementations in the MC603 and MC803 versions.
        /// </summary>
        public bool UseRegisterFilter => true;

        public void UpdateDataRow(DataRow row)
        {
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099"))
            {
                row["r000099"] = clsUtils.InfoCodeToString((string)row["r000099"]);
            }

            if (row.Table.Columns.Contains("r000200") && !row.IsNull("r000200"))
            {
                row["r000200"] = clsUtils.LogQOSCodeToString((string)row["r000200"]);
            }
        }

        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            // Not needed
            return "";
        }
    }
}
