/*
 * Converts logger data to display text. UpdateDataRow rewrites six known register columns in place
 * through clsUtils converters. JoinRegisters assembles a dashed meter ID from four numeric
 * registers, taking four characters from ConvertMMMM. Nothing is stored between calls, and
 * UseRegisterFilter, as an explicit interface member, is visible only through ISpecialRegisters.
 */
using PeldaVex.LogView.Common;
using System;

namespace PeldaVex.LogView.flowIQx2xx
{
  internal class ClsSpecialRegisters : ISpecialRegisters {
    bool ISpecialRegisters.UseRegisterFilter { get { return true; } }
    /// <summary>
    /// A column is skipped when it is absent from the table or null. A present cell must hold a
    /// string, or the cast throws InvalidCastException.
    /// </summary>
    public void UpdateDataRow(System.Data.DataRow row) {

      // Transformer info and Hour counter info
      if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099")) { row["r000099"] = clsUtils.flowIQx2xxInfoToString((string)row["r000099"]); }

      // Water Info
      if (row.Table.Columns.Contains("r000458") && !row.IsNull("r000458")) { row["r000458"] = clsUtils.flowIQx2xxWaterInfoBitsToString((string)row["r000458"]); }

      // Configuration config source
      if (row.Table.Columns.Contains("r000394") && !row.IsNull("r000394")) { row["r000394"] = clsUtils.LastConfigurationSourceToString((string)row["r000394"]); }

      // Info bits
      if (row.Table.Columns.Contains("r000409") && !row.IsNull("r000409")) { row["r000409"] = clsUtils.flowIQx2xxInfoBitsHourCounterToString((string)row["r000409"]); }

      // SWD Status of operation
      if (row.Table.Columns.Contains("r000375") && !row.IsNull("r000375")) { row["r000375"] = clsUtils.flowIQx2xxSWDStatusOfOperationToString((string)row["r000375"]); }

      // Interval logger data quality
      if (row.Table.Columns.Contains("r000338") && !row.IsNull("r000338")) { row["r000338"] = clsUtils.flowIQx2xxIntervalLoggerDataQualityToString((string)row["r000338"]); }
    }

    /// <summary>
    /// Returns an empty string unless ruleNumber is 0 and four values are given. If values[1]
    /// prints longer than seven characters, it selects the 28-character layout and supplies the
    /// four characters. Otherwise values[3] supplies them for the 25-character layout.
    /// </summary>
    public string JoinRegisters(System.Collections.Generic.List<decimal> values, int ruleNumber) {

      if (ruleNumber == 0 && values.Count == 4) {

        if (values[1].ToString(System.Globalization.CultureInfo.InvariantCulture).Length > 7) {
          // Meter ID - 28 characters
          string mmmm = ConvertMMMM(values[1]).PadLeft(4, '0');
          // Widths 8+4+9+7 make 28, split as 3-2-3-4-1-1-1-1-2-3-1-1-2-3. Any value wider than its
          // pad lengthens the string, and the string is then returned without dashes.
          string meterID = values[0].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8, '0') + mmmm + values[2].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(9, '0') + values[3].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(7, '0');

          if (meterID.Length == 28) {
            return meterID.Substring(0, 3) + "-" + meterID.Substring(3, 2) + "-" + meterID.Substring(5, 3) + "-" + meterID.Substring(8, 4) + "-" + meterID.Substring(12, 1) + "-" + meterID.Substring(13, 1) + "-" + meterID.Substring(14, 1) + "-" + meterID.Substring(15, 1) + "-" + meterID.Substring(16, 2) + "-" + meterID.Substring(18, 3) + "-" + meterID.Substring(21, 1) + "-" + meterID.Substring(22, 1) + "-" + meterID.Substring(23, 2) + "-" + meterID.Substring(25, 3);
          } else { return meterID; }

        } else {
          // Meter ID - 25 characters
          string mmmm = ConvertMMMM(values[3]).PadLeft(4, '0');
          string meterID = values[0].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8, '0') + values[1].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(7, '0') + values[2].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(6, '0') + mmmm;

          if (meterID.Length == 25) {
            // The four characters appended last become the third group. For example, 12345678,
            // 1234567, 123456 and ABCD give 12-345-ABCD-6-7-8-1-23-456-7-1-23-456.
            return meterID.Substring(0, 2) + "-" + meterID.Substring(2, 3) + "-" + meterID.Substring(21, 4) + "-" + meterID.Substring(5, 1) + "-" + meterID.Substring(6, 1) + "-" + meterID.Substring(7, 1) + "-" + meterID.Substring(8, 1) + "-" + meterID.Substring(9, 2) + "-" + meterID.Substring(11, 3) + "-" + meterID.Substring(14, 1) + "-" + meterID.Substring(15, 1) + "-" + meterID.Substring(16, 2) + "-" + meterID.Substring(18, 3);
          } else { return meterID; }
        }
      } else { return ""; }
    }

    /// <summary>
    /// The BitConverter bytes are reversed, so on little-endian hardware 0x41424344 gives ABCD.
    /// Convert.ToInt32 rounds half to even and throws beyond Int32 range, which leaves an empty
    /// result that the caller pads to 0000.
    /// </summary>
    private string ConvertMMMM(decimal mmmm) {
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
