/*
 * Defines the tab set for the FlowIQ2250 and FlowIQ3250 meters. ClsMeters.GetTabList builds an
 * interval log tab, thirteen standard logger tabs and a histogram tab, then hands them with
 * ClsFeatures.LoggerFeatures to ClsFeatures.GetLoggerFeaturesEnum and returns the result. Both
 * meter classes sit on the single-register base and differ only in names, data folder, icon and
 * their two accepted meter type codes.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.flowIQx2xx
{
  public class ClsMeters
  {
    /// <summary>
    /// Every tab except the histogram tab receives this as its second argument, and as a static
    /// field it is shared by all calls.
    /// </summary>
    private static bool _useSerialNo = true;

    public static List<ITaskTab> GetTabList()
    {
      // Each call creates a new instance and passes that same instance to every tab that takes
      // one.
      var special = new ClsSpecialRegisters();
      // Lists such as 458, 409, 99 and 394 match the columns r000458, r000409, r000099 and r000394
      // that ClsSpecialRegisters rewrites. The yearly through minute tabs and the histogram tab
      // pass no list.
      return ClsFeatures.GetLoggerFeaturesEnum(
        new List<ITaskTab>()
        {
          new IntervalLogTab(95, _useSerialNo, special, new List<uint>() {68, 243, 74, 292, 299, 1004, 458, 409, 99}, 16, 63),
          new StandardLoggerTab(96, _useSerialNo, special, EnumLoggerName.YearlyLog, 2),
          new StandardLoggerTab(97, _useSerialNo, special, EnumLoggerName.MonthlyLog, 3),
          new StandardLoggerTab(98, _useSerialNo, special, EnumLoggerName.DailyLog, 4),
          new StandardLoggerTab(99, _useSerialNo, special, EnumLoggerName.HourlyLog, 5),
          new StandardLoggerTab(100, _useSerialNo, special, EnumLoggerName.MinuteLog1, 6),

          new StandardLoggerTab(101, _useSerialNo, special, EnumLoggerName.InfoLog, 1, new List<uint>() {68, 243, 458}),
          new StandardLoggerTab(102, _useSerialNo, special, EnumLoggerName.ConfigurationLog, 0, new List<uint>() {68, 153, 394, 1004}),

          new StandardLoggerTab(103, _useSerialNo, special, EnumLoggerName.SWSuccessLog, 8, new List<uint>() {346, 374, 376}),
          new StandardLoggerTab(104, _useSerialNo, special, EnumLoggerName.SWAttemptLog, 9, new List<uint>() {375, 376}),
          
          new StandardLoggerTab(105, _useSerialNo, special, EnumLoggerName.ServiceYearLog, 10, new List<uint>() {450, 451, 452}),
          new StandardLoggerTab(106, _useSerialNo, special, EnumLoggerName.ServiceMonthLog, 11, new List<uint>() {300, 301, 302}),

          new StandardLoggerTab(107, _useSerialNo, special, EnumLoggerName.AdjustLog, 12, new List<uint>() {68, 487, 488, 489, 490, 491, 492, 493, 494,495, 496, 497, 498, 499, 500, 501, 502, 503, 1004}),
          new StandardLoggerTab(108, _useSerialNo, special, EnumLoggerName.TamperLog, 13, new List<uint>() {509}),

          new HistogramTab()

        }, ClsFeatures.LoggerFeatures);
    }
  }

  public class FlowIQ2250 : LogViewMeterSingleRegisterVersion {
    public FlowIQ2250(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 2250";
      MeterShortName = "flowIQ2250";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\flowIQ2250");
      Loggers = PeldaVex.LogView.flowIQx2xx.ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x2501, 0x2502 };
      ProtectedLoggerAddress = 0x0;
      Icon = "PeldaVex.Icons.Meters.flowIQ2250.png";
    }
  }

  public class FlowIQ3250 : LogViewMeterSingleRegisterVersion {

    public FlowIQ3250(ClsMain loggerInteraction) : base(loggerInteraction) {
      MeterName = "flowIQ® 3250";
      MeterShortName = "flowIQ3250";
      DataDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mideno\LogView\flowIQ3250");
      // FlowIQ3250 calls the same builder as FlowIQ2250, so both get the same tab layout.
      Loggers = PeldaVex.LogView.flowIQx2xx.ClsMeters.GetTabList();
      SupportedMeterTypes = new List<ushort> { 0x2503, 0x2504 };
      ProtectedLoggerAddress = 0x0;
      Icon = "PeldaVex.Icons.Meters.flowIQ3250.png";
    }
  }
}
