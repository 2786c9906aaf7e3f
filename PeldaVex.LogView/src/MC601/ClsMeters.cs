/*
 * Builds the MC601 tab list of twelve tabs with ids 37 to 48: one interval log, four fixed loggers
 * (daily, monthly, yearly, info), five hourly logs and two KMP loggers. Every tab shares one
 * ClsSpecialRegisters instance and the same _useSerialNo flag. The list is passed with
 * ClsFeatures.LoggerFeatures to ClsFeatures.GetLoggerFeaturesEnum, whose result is returned. The
 * localized captions are concatenated each time GetTabList runs.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;
using Localization = Metertool.Localization;

namespace PeldaVex.LogView.MC601
{
    public class ClsMeters
    {
        /// <summary>
        /// False and never reassigned here, so every tab receives false.
        /// </summary>
        private static bool _useSerialNo = false;

        /// <summary>
        /// A new list and new tab objects are built on every call, and the caller gets whatever
        /// GetLoggerFeaturesEnum makes of them.
        /// </summary>
        public static List<ITaskTab> GetTabList()
        {
            // Created once per call and shared by all twelve tabs of the list.
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();
            // The five hourly tabs, one for each top module 6702, 6703, 6705, 6708 and 6709,
            // differ only in caption, name, description, module code and a few registers: 6702
            // adds 178 and 179, and 6709 adds 180 and 181. The two KMP tabs have identical
            // register lists and differ only in module (top 670B, bottom 670022), names, and the
            // number after 16 (127 versus 191).
            return ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>()
            {
            new IntervalLogTab(37, _useSerialNo, specialRegisters, new List<uint>() { 60, 94, 63, 61, 62, 95, 96, 97, 110, 64, 65, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 122, 89, 91, 92, 74, 75, 80, 1004 }, 16, 63),
            new FixedLoggerTab(38, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 102, new List<uint>() { 60, 94, 63, 61, 62, 95, 96, 97, 110, 100086, 100087, 100088, 100091, 100092, 68, 69, 100084, 100085, 72, 73, 99 }, 460, true, 16, 63),
            new FixedLoggerTab(39, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 101, new List<uint>() { 60, 61, 62, 63, 64, 65, 68, 69, 100084, 100085, 94, 95, 96, 97, 99, 110, 138, 139, 140, 141, 142, 143, 144, 145 }, 36, true, 16, 63),
            new FixedLoggerTab(40, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 100, new List<uint>() { 60, 61, 62, 63, 64, 65, 68, 69, 100084, 100085, 94, 95, 96, 97, 99, 110, 100138, 200139, 100140, 200141, 100142, 100143, 100144, 100145 }, 15, true, 16, 63),
            new FixedLoggerTab(41, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 103, new List<uint>() {99}, 50, true, 16, 63),
            new HourlyLogTab(42, _useSerialNo, specialRegisters, new List<uint>()
                { 60, 94, 63, 61, 62, 95, 96, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 91, 92, 178, 179 , 99 }
                , Localization.Resources.TopModule + " 6702", "HourLog6702", 64, true, 16, 127, Localization.Resources.HourlyLogWithDifferenceEnergy, false, "6702") ,
            new HourlyLogTab(43, _useSerialNo, specialRegisters, new List<uint>()
                { 60, 94, 63, 61, 62, 95, 96, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 91, 92, 99 }
                , Localization.Resources.TopModule + " 6703", "HourLog6703", 64, true, 16, 127, Localization.Resources.HourlyLogWithPQLimitter, false, "6703"),
            new HourlyLogTab(44, _useSerialNo, specialRegisters, new List<uint>()
                { 60, 94, 63, 61, 62, 95, 96, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 91, 92, 99 }
                , Localization.Resources.TopModule + " 6705", "HourLog6705", 64, true, 16, 127, Localization.Resources.HourlyLogWithKMPDataPort, false, "6705"),
            new HourlyLogTab(45, _useSerialNo, specialRegisters, new List<uint>()
                { 60, 94, 63, 61, 62, 95, 96, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 91, 92, 99 }
                , Localization.Resources.TopModule + " 6708", "HourLog6708", 64, true, 16, 127, Localization.Resources.HourlyLog, false, "6708"),
            new HourlyLogTab(46, _useSerialNo, specialRegisters, new List<uint>()
                { 60, 94, 63, 61, 62, 95, 96, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 91, 92, 180, 181 , 99 }
                , Localization.Resources.TopModule + " 6709", "HourLog6709", 64, true, 16, 127, Localization.Resources.HourlyLogWithDifferenceVolume, false, "6709"),
            new KmpLoggerTab(47, _useSerialNo, specialRegisters, new List<uint>() {60, 94, 63, 61, 62, 95, 96, 97, 110, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 122, 89, 74, 75, 80, 91, 92, 99, 200, 1004},
                Localization.Resources.TopModule + " 670B", "KMPLog670B", 50, true, 16, 127, Localization.Resources.TopModule + " " + Localization.Resources.KmpLogger, true, "670B"),
            new KmpLoggerTab(48, _useSerialNo, specialRegisters, new List<uint>() {60, 94, 63, 61, 62, 95, 96, 97, 110, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 122, 89, 74, 75, 80, 91, 92, 99, 200, 1004},
                Localization.Resources.BottomModule + " 670022", "KMPLog670022", 50, true, 16, 191, Localization.Resources.BottomModule + " " + Localization.Resources.KmpLogger, true, "670022"
                ),
            }, ClsFeatures.LoggerFeatures);

        }
    }
}
