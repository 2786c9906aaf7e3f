/*
 * Builds the logger tab list for the MC801 meter class. Each call creates seven new tabs, which
 * share one ClsSpecialRegisters instance and a serial-number flag of false. The list is passed
 * through ClsFeatures.GetLoggerFeaturesEnum before it is returned. It mixes KmpLoggerTab,
 * IntervalLogTab and FixedLoggerTab entries, each with its own register ids and sizing arguments.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.LogView.MC801
{
    public class ClsMeters
    {
        /// <summary>
        /// Nothing in this class assigns it, so every tab receives false.
        /// </summary>
        static bool _useSerialNo = false;

        public static List<ITaskTab> GetTabList()
        {
            // Created once per call and shared by all seven tabs below.
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();

            // Tab ids 68 to 74 do not overlap with the other lists. The first KmpLoggerTab uses
            // the logger name KMPLog670B with the internal tag and a false flag. The last uses
            // KMPLog670022, tag 670022 and 191. Both read the same register list.
            List<ITaskTab> tasks = new List<ITaskTab>
             {
                new KmpLoggerTab(68, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 68, 69, 100084,
                    100085, 72, 73, 86, 87, 88, 122, 89, 74, 75, 80, 91, 92, 99, 200, 1004 },
                     Resources.DataLogger, "KMPLog670B", 50, false, 16, 127, Resources.InternalKMPLogger, true, "internal"),
                new IntervalLogTab(69, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 64, 65, 68, 69, 100084,
                    100085, 72, 73, 86, 87, 88, 122, 89, 91, 92, 74, 75, 80, 1004 } , 16, 63),
                new FixedLoggerTab(70, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 102,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 100086, 100087, 100088, 100091, 100092,
                    68, 69, 100084, 100085, 72, 73, 99 }, 460, true, 16, 63),
                new FixedLoggerTab(71, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 101,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 64, 65, 68, 69, 100084,
                    100085, 99, 138, 139, 140, 141, 142, 143, 144, 145 }, 36, true, 16, 63),
                new FixedLoggerTab(72, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 100,
                    new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 64, 65, 68, 69, 100084,
                    100085, 99, 100138, 200139, 100140, 200141, 100142, 100143, 100144, 100145 }, 15, true, 16, 63),
                new FixedLoggerTab(73, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 103, new List<uint>{ 99 }, 50, true, 16, 63),
                new KmpLoggerTab(74, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 68, 69, 100084,
                    100085, 72, 73, 86, 87, 88, 122, 89, 74, 75, 80, 91, 92, 99, 200, 1004 },
                     Resources.KmpLogger, "KMPLog670022", 50, true, 16, 191, Resources.ModuleKMPLogger, true, "670022")
              };

            // Callers receive what GetLoggerFeaturesEnum returns for these tabs and
            // ClsFeatures.LoggerFeatures.
            return ClsFeatures.GetLoggerFeaturesEnum(tasks, ClsFeatures.LoggerFeatures);
        }            
    }
}
