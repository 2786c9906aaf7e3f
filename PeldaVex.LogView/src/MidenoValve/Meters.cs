/*
 * Defines the valve meter. ClsMeters.GetTabList builds an interval log tab and six standard logger
 * tabs that share one ClsSpecialRegisters and the serial-number flag, then passes them with
 * ClsFeatures.LoggerFeatures to ClsFeatures.GetLoggerFeaturesEnum. The MidenoValve class hands
 * that list to its single-register base along with names, a data folder, one meter type code and a
 * zero protected address.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MidenoValve
{
  public class ClsMeters {
    private static bool _useSerialNo = true;

    public static List<ITaskTab> GetTabList() {
      var special = new ClsSpecialRegisters();
      // The lists include 99, 409 and 394, which match the columns r000099, r000409 and r000394
      // that ClsSpecialRegisters rewrites. The two valve tabs at the end pass no list.
      return ClsFeatures.GetLoggerFeaturesEnum(
        new List<ITaskTab>()
        {
          new IntervalLogTab(109, _useSerialNo, special, new List<uint>() {1004, 99, 409, 113, 175, 299, 538, 573, 557, 537, 536}, 16, 63),
          new StandardLoggerTab(110, _useSerialNo, special, EnumLoggerName.InfoLog, 1, new List<uint>() {99, 175, 409, 1004}),
          new StandardLoggerTab(111, _useSerialNo, special, EnumLoggerName.ConfigurationLog, 0, new List<uint>() {99, 200153, 175, 222, 394, 409, 1004}),

          new StandardLoggerTab(112, _useSerialNo, special, EnumLoggerName.ServiceYearLog, 10, new List<uint>() {450, 451, 452}),
          new StandardLoggerTab(113, _useSerialNo, special, EnumLoggerName.ServiceMonthLog, 11, new List<uint>() {300, 301, 302}),

          new StandardLoggerTab(114, _useSerialNo, special, EnumLoggerName.ValveEventLog, 14),
          new StandardLoggerTab(115, _useSerialNo, special, EnumLoggerName.ValveMovementLog, 15)

        }, ClsFeatures.LoggerFeatures);
    }
  }

  public class MidenoValve : LogViewMeterSingleRegisterVersion {
    public MidenoValve(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "Mideno Valve";
      MeterShortName = "MidenoValve";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\MidenoValve");
      Loggers = ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x2302 }; 
      ProtectedLoggerAddress = 0x0;
      Icon = "PeldaVex.Icons.Meters.MidenoValve.png";
    }
  }
}
