/*
 * Turns raw logger register values into display text for the KWM namespace. UpdateDataRow rewrites
 * selected columns of a DataRow in place through clsUtils converters. JoinRegisters glues four
 * numeric register values into one dash-separated meter ID, with ConvertMMMM turning one 32-bit
 * value into four characters. The class keeps no state, so calls may come in any order, and
 * UseRegisterFilter is reachable only through an ISpecialRegisters reference.
 */
using PeldaVex.LogView.Common;
using System;

namespace PeldaVex.LogView.KWM
{
  internal class ClsSpecialRegisters : ISpecialRegisters {
    bool ISpecialRegisters.UseRegisterFilter { get { return true; } }
    /// <summary>
    /// A column is rewritten only if it exists and is non-null. A present cell must hold a string,
    /// or the cast throws InvalidCastException.
    /// </summary>
    public void UpdateDataRow(System.Data.DataRow row) {

      // Transformer info and Hour counter info
      if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099")) { row["r000099"] = clsUtils.KWMInfoToString((string)row["r000099"]); }

      // Water Info
      if (row.Table.Columns.Contains("r000458") && !row.IsNull("r000458")) { row["r000458"] = clsUtils.KWMWaterInfoBitsToString((string)row["r000458"]); }

      // Configuration config source
      if (row.Table.Columns.Contains("r000394") && !row.IsNull("r000394")) { row["r000394"] = clsUtils.LastConfigurationSourceToString((string)row["r000394"]); }

      // Info bits
      if (row.Table.Columns.Contains("r000409") && !row.IsNull("r000409")) { row["r000409"] = clsUtils.KWMInfoBitsHourCounterToString((string)row["r000409"]); }

      // SWD Status of operation
      if (row.Table.Columns.Contains("r000375") && !row.IsNull("r000375")) { row["r000375"] = clsUtils.KWMSWDStatusOfOperationToString((string)row["r000375"]); }

      // Interval logger data quality
      if (row.Table.Columns.Contains("r000338") && !row.IsNull("r000338")) { row["r000338"] = clsUtils.KWMIntervalLoggerDataQualityToString((string)row["r000338"]); }
    }

    /// <summary>
    /// Returns an empty string unless ruleNumber is 0 and exactly four values are given. If
    /// values[1] prints longer than seven characters, the 28-character layout is used and values[1]
    /// also supplies the four characters. Otherwise the 25-character layout takes them from
    /// values[3].
    /// </summary>
    public string JoinRegisters(System.Collections.Generic.List<decimal> values, int ruleNumber) {

      if (ruleNumber == 0 && values.Count == 4) {

        if (values[1].ToString(System.Globalization.CultureInfo.InvariantCulture).Length > 7) {
          // Meter ID - 28 characters
          string mmmm = ConvertMMMM(values[1]).PadLeft(4, '0');
          string meterID = values[0].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8, '0') + mmmm + values[2].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(9, '0') + values[3].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(7, '0');

          // Any value wider than its pad width changes the length, and the joined digits are then
          // returned without dashes.
          if (meterID.Length == 28) {
            return meterID.Substring(0, 3) + "-" + meterID.Substring(3, 2) + "-" + meterID.Substring(5, 3) + "-" + meterID.Substring(8, 4) + "-" + meterID.Substring(12, 1) + "-" + meterID.Substring(13, 1) + "-" + meterID.Substring(14, 1) + "-" + meterID.Substring(15, 1) + "-" + meterID.Substring(16, 2) + "-" + meterID.Substring(18, 3) + "-" + meterID.Substring(21, 1) + "-" + meterID.Substring(22, 1) + "-" + meterID.Substring(23, 2) + "-" + meterID.Substring(25, 3);
          } else { return meterID; }

        } else {
          // Meter ID - 25 characters
          string mmmm = ConvertMMMM(values[3]).PadLeft(4, '0');
          string meterID = values[0].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8, '0') + values[1].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(7, '0') + values[2].ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(6, '0') + mmmm;

          if (meterID.Length == 25) {
            // The four characters are appended last but become the third group. For example,
            // 12345678, 1234567, 123456 and ABCD give 12-345-ABCD-6-7-8-1-23-456-7-1-23-456.
            return meterID.Substring(0, 2) + "-" + meterID.Substring(2, 3) + "-" + meterID.Substring(21, 4) + "-" + meterID.Substring(5, 1) + "-" + meterID.Substring(6, 1) + "-" + meterID.Substring(7, 1) + "-" + meterID.Substring(8, 1) + "-" + meterID.Substring(9, 2) + "-" + meterID.Substring(11, 3) + "-" + meterID.Substring(14, 1) + "-" + meterID.Substring(15, 1) + "-" + meterID.Substring(16, 2) + "-" + meterID.Substring(18, 3);
          } else { return meterID; }
        }
      } else { return ""; }
    }

    /// <summary>
    /// Bytes are kept in BitConverter order without reversal, so on little-endian hardware
    /// 0x41424344 gives DCBA. A value outside Int32 range throws, the exception is swallowed and
    /// the result is empty, which the caller pads to 0000.
    /// </summary>
    private string ConvertMMMM(decimal mmmm) {
      String res = "";

      try {
        foreach (byte mmmmChar in new System.Collections.Generic.List<byte>(BitConverter.GetBytes(Convert.ToInt32(mmmm)))) {
          res = res + System.Convert.ToString(Convert.ToChar(mmmmChar));
        }
      } catch { }

      return res;
    }
  }
}
