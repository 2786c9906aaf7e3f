/*
 * MC21 register hooks for log rows. UpdateDataRow turns the info-code column into text,
 * UseRegisterFilter is always true, and JoinRegisters returns an empty string for any input.
 */
using System.Collections.Generic;
using System.Data;
using PeldaVex.LogView.Common;
namespace PeldaVex.LogView.MC21
{
    class ClsSpecialRegisters : ISpecialRegisters
    {
        public bool UseRegisterFilter => true;

        public void UpdateDataRow(DataRow row)
        {
            // Rows without the column, or with a null value, are left unchanged. The cast expects
            // the stored value to be a string.
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099"))
            {
                //Info codes
                row["r000099"] = clsUtils.MC21InfoCodeToString((string)row["r000099"]);//info code - 000099
            }
        }

        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            //MC21 has no European serial number
            return "";
        }
    }
}
