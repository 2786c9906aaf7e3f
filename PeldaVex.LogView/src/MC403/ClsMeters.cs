/*
 * Lists the logger tabs for one meter type: an interval log tab with a long register list, eight
 * standard logger tabs and two software log tabs. All of them are built around one shared
 * special-register object and run through ClsFeatures.GetLoggerFeaturesEnum with the shared
 * feature set.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC403
{
    public class ClsMeters
    {
        /// <summary>
        /// This is false here, so every tab below receives false for this setting.
        /// </summary>
        private static bool _useSerialNo = false;


        public static List<ITaskTab> GetTabList()
        {
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();
            // Tab numbers run from 26 to 36, and the integer after the logger name runs from 0 to
            // 9 with no repeats. Only the info, configuration and two software logs pass their own
            // register lists, and register 376 appears in both software logs.
            return ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>()
            {
            new IntervalLogTab(26, _useSerialNo, specialRegisters, new List<uint>() { 60, 63, 97, 110, 364, 365, 64, 65, 362, 68, 84, 85, 99, 369, 383, 124, 384, 126, 385, 128, 386, 130, 387, 139, 388, 141, 389, 143, 390, 145, 379, 380, 381, 382, 1004, 175, 86, 87, 89, 74, 80, 355, 367 }, 16, 63),
            new StandardLoggerTab(27, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 2),
            new StandardLoggerTab(28, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 3),
            new StandardLoggerTab(29, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 4),
            new StandardLoggerTab(30, _useSerialNo, specialRegisters, EnumLoggerName.HourlyLog, 5),
            new StandardLoggerTab(31, _useSerialNo, specialRegisters, EnumLoggerName.MinuteLog1, 6),
            new StandardLoggerTab(32, _useSerialNo, specialRegisters, EnumLoggerName.MinuteLog2, 7),
            new StandardLoggerTab(33, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 1, new List<uint>() { 60, 63, 99, 369 }) ,
            new StandardLoggerTab(34, _useSerialNo, specialRegisters, EnumLoggerName.ConfigurationLog, 0, new List<uint>() { 60, 63, 68, 153, 228, 345, 394, 1004 }) ,
            new StandardLoggerTab(35, _useSerialNo, specialRegisters, EnumLoggerName.SWSuccessLog, 8, new List<uint>() { 346,374,376}) ,
            new StandardLoggerTab(36, _useSerialNo, specialRegisters, EnumLoggerName.SWAttemptLog, 9, new List<uint>() { 375,376}) ,
            }, ClsFeatures.LoggerFeatures);
        }
    }
}
