/*
 * Implements ISpecialRegisters for the MC601: UpdateDataRow replaces the coded r000099 and r000200
 * cells with text from clsUtils decoders, no join rule exists, and the register filter is always
 * on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC601
{
    class ClsSpecialRegisters : ISpecialRegisters
    {
        public void UpdateDataRow(DataRow row)
        {
            // Missing columns and DBNull cells are skipped; a non-string value makes the cast
            // throw.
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
            return "";
        }


        public bool UseRegisterFilter
        {
            get
            {
                return true;
            }
        }
    }
}
