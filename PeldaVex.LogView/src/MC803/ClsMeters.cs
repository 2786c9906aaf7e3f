/*
 * Builds the tab list shared by the MC803 and MC803M meter classes. Each call creates eleven new
 * tabs: one interval log with a long register list and ten standard loggers. The standard loggers
 * come in the same order and with the same slot numbers as the MC603 list. All tabs share one
 * ClsSpecialRegisters and a serial-number flag of false, and the list then goes through
 * ClsFeatures.GetLoggerFeaturesEnum.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC803
{
    public class ClsMeters
    {
        /// <summary>
        /// Nothing in this class assigns it, so every tab gets false, whereas the MC603 list passes
        /// true.
        /// </summary>
        static bool _useSerialNo = false;

        public static List<ITaskTab> GetTabList()
        {
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();

            // Tab ids 75 to 85 do not overlap with the other lists. Only the info log and the two
            // software logs get explicit register lists here.
            List<ITaskTab> tasks = new List<ITaskTab>
             {
                 new IntervalLogTab(75, _useSerialNo, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 473, 474, 611,
                    612, 613, 614, 615, 364, 365, 64, 65, 362, 68, 69, 84, 85, 224,
                    225, 99, 369, 123, 124, 125, 126, 127, 128, 129, 130, 138, 139, 140, 141, 142, 143, 144, 145,
                    599, 603, 601, 605, 591, 595, 593, 597, 598, 602, 600, 604, 590, 594, 592, 596,
                    379, 380, 477, 635, 381, 382, 478, 636, 1004, 175, 86, 87, 88, 122, 72, 73, 616, 617, 89, 74, 75,
                    91, 92, 80, 355, 367, 371, 372, 266, 267, 239, 624, 623, 622 } , 16, 63),
                 new StandardLoggerTab(76, _useSerialNo, specialRegisters, EnumLoggerName.YearlyLog, 2),
                 new StandardLoggerTab(77, _useSerialNo, specialRegisters, EnumLoggerName.MonthlyLog, 3),
                 new StandardLoggerTab(78, _useSerialNo, specialRegisters, EnumLoggerName.DailyLog, 4),
                 new StandardLoggerTab(79, _useSerialNo, specialRegisters, EnumLoggerName.HourlyLog, 5),
                 new StandardLoggerTab(80, _useSerialNo, specialRegisters, EnumLoggerName.MinuteLog1, 6),
                 new StandardLoggerTab(81, _useSerialNo, specialRegisters, EnumLoggerName.MinuteLog2, 7),
                 new StandardLoggerTab(82, _useSerialNo, specialRegisters, EnumLoggerName.InfoLog, 1, new List<uint>{ 60, 63, 99, 369 } ),
                 new StandardLoggerTab(83, _useSerialNo, specialRegisters, EnumLoggerName.ConfigurationLog, 0),
                 new StandardLoggerTab(84, _useSerialNo, specialRegisters, EnumLoggerName.SWSuccessLog, 8, new List<uint>{ 346, 374, 376 }),
                 new StandardLoggerTab(85, _useSerialNo, specialRegisters, EnumLoggerName.SWAttemptLog, 9, new List<uint>{ 375, 376 })
              };

            return ClsFeatures.GetLoggerFeaturesEnum(tasks, ClsFeatures.LoggerFeatures);
        }
    }
}
