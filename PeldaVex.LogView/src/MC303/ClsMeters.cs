/*
 * Describes the logger tabs of one meter type: an interval log tab with its own register list,
 * then eight standard logger tabs. All of them share one special-register object and are passed
 * with ClsFeatures.LoggerFeatures through ClsFeatures.GetLoggerFeaturesEnum.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC303
{
    public class ClsMeters
    {
        /// <summary>
        /// This is false here, so every tab built below receives false for this setting.
        /// </summary>
        private static bool _useSerialNo = false;


        public static List<ITaskTab> GetTabList()
        {
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();
            // Only the info and configuration tabs pass an explicit register list; the six
            // periodic logs pass none. Tab numbers run from 12 to 20, and the integer after the
            // logger name runs from 0 to 7 with no repeats.
            return ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>()
            {
            new IntervalLogTab(12, _useSerialNo, specialRegisters, new List<uint>() {60, 63, 97, 110, 68, 99, 369, 123, 124, 125, 126, 127, 128, 129, 130, 138, 139, 140, 141, 142, 143, 144, 145, 379, 380, 381, 382, 1004, 175, 86, 87, 89, 74, 80, 266, 267, 239 }, 16, 63),
            new StandardLoggerTab(13, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 2),
            new StandardLoggerTab(14, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 3),
            new StandardLoggerTab(15, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 4),
            new StandardLoggerTab(16, _useSerialNo, specialRegisters, EnumLoggerName.HourlyLog, 5),
            new StandardLoggerTab(17, _useSerialNo, specialRegisters, EnumLoggerName.MinuteLog1, 6),
            new StandardLoggerTab(18, _useSerialNo, specialRegisters, EnumLoggerName.MinuteLog2, 7),
            new StandardLoggerTab(19, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 1, new List<uint>() { 60, 63, 99, 348, 369, 515, 1002, 1003}) ,
            new StandardLoggerTab(20, _useSerialNo, specialRegisters, EnumLoggerName.ConfigurationLog, 0, new List<uint>() { 60, 63, 1004, 345, 100153, 393, 394}) ,
            }, ClsFeatures.LoggerFeatures);
        }
    }
}
