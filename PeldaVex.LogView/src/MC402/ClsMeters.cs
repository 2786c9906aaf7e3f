/*
 * Builds the MC402 tab list: one interval log and four fixed loggers (daily, monthly, yearly,
 * info), all sharing a single ClsSpecialRegisters instance. The tabs are handed with
 * ClsFeatures.LoggerFeatures to ClsFeatures.GetLoggerFeaturesEnum, whose result is returned.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC402
{
    public class ClsMeters
    {
        /// <summary>
        /// False here and never changed in this class, so every tab is built with the same flag.
        /// </summary>
        private static bool _useSerialNo = false;

        public static List<ITaskTab> GetTabList()
        {
            // A new instance is made on each call, so each returned list has its own tab objects
            // and converter.
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();
            return ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>()
            {
            new IntervalLogTab(21, _useSerialNo, specialRegisters, new List<uint>() {60, 63, 97, 110, 64, 65, 68, 100084, 100085, 86, 87, 89, 74, 80, 146, 147, 149, 150, 1004 }, 16, 63),
            new FixedLoggerTab(22, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 102, new List<uint>() { 60, 63, 68, 100084, 100085, 86, 87, 97, 99, 110 }, 460, true, 16, 63),
            new FixedLoggerTab(23, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 101, new List<uint>() { 60, 63, 64, 65, 68, 100084, 100085, 97, 99, 110, 138, 139, 140, 141, 142, 143, 144, 145 }, 36, true, 16, 63),
            new FixedLoggerTab(24, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 100, new List<uint>() { 60, 63, 97, 110, 64, 65, 68, 100084, 100085, 99, 123, 124, 125, 126, 127, 128, 129, 130 }, 15, true, 16, 63),
            new FixedLoggerTab(25, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 103, new List<uint>() {99}, 50, true, 16, 63)
            }, ClsFeatures.LoggerFeatures);
        }
    }
}
