/*
 * Formats valve logger data for display. UpdateDataRow swaps seven known register columns for text
 * from clsUtils valve converters. JoinRegisters builds a 14-character dashed meter ID from three
 * register values, with ConvertMMMM supplying its four-character second group. No state is kept
 * between calls.
 */
using PeldaVex.LogView.Common;
using System;

namespace PeldaVex.LogView.MidenoValve
{
  internal class ClsSpecialRegisters : ISpecialRegisters {
    public bool UseRegisterFilter { get; } = true;
    public void UpdateDataRow(System.Data.DataRow row) {

      // Transformer code
      if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099")) { row["r000099"] = clsUtils.ValveInfoCodeToString((string)row["r000099"]); }

      // Info bits
      if (row.Table.Columns.Contains("r000409") && !row.IsNull("r000409")) { row["r000409"] = clsUtils.ValveInfoBitsHourCounterToString((string)row["r000409"]); }

      // Last Configuration Source
      if (row.Table.Columns.Contains("r000394") && !row.IsNull("r000394")) { row["r000394"] = clsUtils.LastConfigurationSourceToString((string)row["r000394"]); }

      // Error code
      if (row.Table.Columns.Contains("r000557") && !row.IsNull("r000557")) { row["r000557"] = clsUtils.ValveErrorCodeToString((string)row["r000557"]); }

      // Step mode
      if (row.Table.Columns.Contains("r000535") && !row.IsNull("r000535")) { row["r000535"] = clsUtils.ValveModeToString((string)row["r000535"]); }

      // Valve status
      if (row.Table.Columns.Contains("r000536") && !row.IsNull("r000536")) { row["r000536"] = clsUtils.ValveStatusToString((string)row["r000536"]); }

      // Interval logger data quality
      if (row.Table.Columns.Contains("r000338") && !row.IsNull("r000338")) { row["r000338"] = clsUtils.ValveIntervalLoggerDataQuality((string)row["r000338"]); }
    }

    /// <summary>
    /// Returns an empty string unless ruleNumber is 0 and exactly three values arrive. For example,
    /// 5, 0x41424344 and 1234 give 05ABCD00001234, which splits 2-4-1-1-1-2-3 into
    /// 05-ABCD-0-0-0-01-234. A wider value breaks the length, and the undashed text is returned.
    /// </summary>
    public string JoinRegisters(System.Collections.Generic.List<decimal> values, int ruleNumber) {

      if (ruleNumber == 0 && values.Count == 3) {
        // Meter ID - 14 characters
        string mmmm = ConvertMMMM(values[1]).PadLeft(4, '0');
        string meterID = values[0].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0') + mmmm + values[2].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8, '0');

        if (meterID.Length == 14) {
          return meterID.Substring(0, 2) + "-" + meterID.Substring(2, 4) + "-" + meterID.Substring(6, 1) + "-" + meterID.Substring(7, 1) + "-" + meterID.Substring(8, 1) + "-" + meterID.Substring(9, 2) + "-" + meterID.Substring(11, 3);
        }
        return meterID;
      } else { return ""; }
    }

    /// <summary>
    /// Reversing the BitConverter bytes puts the most significant byte first on little-endian
    /// hardware, so 0x41424344 gives ABCD. Zero yields four NUL characters, not 0000, and values
    /// outside Int32 range return an empty string.
    /// </summary>
    private static string ConvertMMMM(decimal mmmm) {
      String res = "";

      try {
        System.Collections.Generic.List<byte> MMMM = new System.Collections.Generic.List<byte>(BitConverter.GetBytes(Convert.ToInt32(mmmm)));
        MMMM.Reverse();

        foreach (byte mmmmChar in MMMM) {
          res = res + System.Convert.ToString(Convert.ToChar(mmmmChar));
        }
      } catch { }

      return res;
    }
  }
}
