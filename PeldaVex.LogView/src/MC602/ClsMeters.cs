/*
 * Describes the logger tabs that the meter classes in this namespace show, and the folder where
 * they keep their data. GetTabList builds new tab objects on every call. All of them share one
 * SpecialRegisters instance and the same serial-number flag, and the list then goes to
 * ClsFeatures.GetLoggerFeaturesEnum, whose result is what callers get. DataDir gives the single
 * data folder that every meter class in this namespace assigns.
 */
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;
using Metertool.Localization;

namespace PeldaVex.LogView.MC602
{
    public class ClsMeters
    {
        /// <summary>
        /// Nothing in this class assigns it, so each tab built below receives false.
        /// </summary>
        static bool _useSerialNo = false;

        public static List<ITaskTab> GetTabList()
        {
            // One instance per call, shared by all eight tabs built below, so any state it holds
            // is common to them.
            SpecialRegisters specialRegisters = new SpecialRegisters();

            // The tab ids run from 49 to 56 and do not overlap with the other namespaces' lists.
            // Both KmpLoggerTab entries take the same register list. They differ only in id,
            // labels, logger name, the 127 or 191 argument and the trailing tag.
            List<ITaskTab> tasks = new List<ITaskTab>
             {
                     new IntervalLogTab(49, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 64, 65, 68, 69, 100084,
                    100085, 72, 73, 86, 87, 88, 122, 89, 91, 92, 74, 75, 80, 1004 } , 16, 63),
                     new HourlyLogTab(50, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 68, 69, 100084, 100085, 72, 73, 86, 87, 88, 91, 92, 99 },
                     Resources.HourlyLog, "HourlyLog", 58, false, 16, 63, Resources.HourlyLog, false, "internal"),
                     new FixedLoggerTab(51, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 102,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 200086, 200087, 200088, 100091, 100092,
                    68, 69, 100084, 100085, 72, 73, 99 }, 460, true, 16, 63),
                     new FixedLoggerTab(52, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 101,
                     new List<uint>{ 60, 61, 62, 63, 64, 65, 68, 69, 100084,
                    100085, 94, 95, 96, 97, 99, 110, 138, 139, 140, 141, 142, 143, 144, 145, 1004 }, 36, true, 16, 63),
                     new FixedLoggerTab(53, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 100,
                     new List<uint>{ 60, 61, 62, 63, 64, 65, 68, 69, 100084,
                    100085, 94, 95, 96, 97, 99, 110, 100138, 200139, 100140, 200141, 100142, 100143, 100144, 100145, 1004 }, 15, true, 16, 63),
                     new FixedLoggerTab(54, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 103, new List<uint>{ 60, 63, 99 }, 50, false, 16, 63),
                     new KmpLoggerTab(55, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 68, 69, 100084,
                    100085, 72, 73, 86, 87, 88, 122, 89, 74, 75, 80, 91, 92, 99, 200, 1004 },
                     Resources.TopModule + " 670B", "KMPLog670B", 50, true, 16, 127, Resources.TopModule + " " + Resources.KmpLogger, true, "670B"),
                     new KmpLoggerTab(56, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 68, 69, 100084,
                    100085, 72, 73, 86, 87, 88, 122, 89, 74, 75, 80, 91, 92, 99, 200, 1004 },
                     Resources.BottomModule + " 670022", "KMPLog670022", 50, true, 16, 191, Resources.BottomModule + " " + Resources.KmpLogger, true, "670022")
              };

            // Returns what GetLoggerFeaturesEnum makes of these tabs together with
            // ClsFeatures.LoggerFeatures, not the list above as such.
            return ClsFeatures.GetLoggerFeaturesEnum(tasks, ClsFeatures.LoggerFeatures);
        }

        public static string DataDir()
        {
            // Joins the parts with a literal backslash rather than Path.Combine, so the path uses
            // Windows separators. MC602, MC62Cold, MC62Hot, MC6L2 and MC6M2 all get this one
            // folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\MC602";
        }
    }
}
