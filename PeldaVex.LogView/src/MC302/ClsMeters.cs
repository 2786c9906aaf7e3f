/*
 * Builds the logger tabs for one meter family. Six fixed logger tabs share a single
 * special-register object, and each has its own list of register ids. The tabs are passed, with
 * ClsFeatures.LoggerFeatures, to ClsFeatures.GetLoggerFeaturesEnum, and its result is returned.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC302
{
    public class ClsMeters
    {
        public static List<ITaskTab> GetTabList()
        {
            // All six tabs share this one instance, and every call to GetTabList creates a new
            // one.
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();
            return ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>()
            {
            new FixedLoggerTab(6, _useSerialNo, specialRegisters, EnumLoggerName.HourlyLog, 4, new List<uint>() { 60, 63, 68, 99 }, 960, false),
            new FixedLoggerTab(7, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 2, new List<uint>() { 60, 63, 68, 99 }, 460),
            new FixedLoggerTab(8, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 1, new List<uint>() {  60, 63, 68, 97, 99, 110, 138, 139, 142, 143, 175, 1004 }, 24, true, 1),
            new FixedLoggerTab(9, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 0, new List<uint>() { 60, 63, 97, 110, 68, 99, 1004, 175, 123, 124, 127, 128 }, 15, true, 1) ,
            new FixedLoggerTab(10, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 3, new List<uint>() { 60, 63, 99 }, 50, false, 1),
            new FixedLoggerTab(11, _useSerialNo, specialRegisters, EnumLoggerName.ConfigurationLog, 5, new List<uint>() { 60, 63, 100153 }, 25),
            }, ClsFeatures.LoggerFeatures);
        }
        /// <summary>
        /// Static field initialisers run before any static member is used, so GetTabList reads true
        /// even though the field is declared below it.
        /// </summary>
        private static bool _useSerialNo = true;
    }
}
