/*
 * Builds the logger tab lists for the MC603-family meter classes. FullList makes eleven new tabs
 * on every call. They share one ClsSpecialRegisters and are all created with the serial-number
 * flag set to true. GetTabList passes that list unchanged to ClsFeatures.GetLoggerFeaturesEnum.
 * GetTabListVersion2 first trims the register list of the info-log tab and then does the same.
 */
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC603
{
    public class ClsMeters
    {
        public static List<ITaskTab> GetTabList()
        {
            return ClsFeatures.GetLoggerFeaturesEnum(FullList(), ClsFeatures.LoggerFeatures);
        }

        public static List<ITaskTab> GetTabListVersion2()
        {
            List<ITaskTab> taskList = FullList();
            // Index 7 is the InfoLog tab (interval, yearly, monthly, daily, hourly, two minute
            // logs, then info), so reordering FullList would change which tab gets trimmed. After
            // both removals that tab keeps 99 and 369. FullList built new tabs for this call, so
            // the removal does not reach lists returned by GetTabList.
            taskList[7].StandardRegisterIds.Remove(60);
            taskList[7].StandardRegisterIds.Remove(63); ;

            return ClsFeatures.GetLoggerFeaturesEnum(taskList, ClsFeatures.LoggerFeatures);
        }

        /// <summary>
        /// Unlike the two methods above, this returns the tabs without passing them through
        /// ClsFeatures.
        /// </summary>
        public static List<ITaskTab> FullList()
        {
            ClsSpecialRegisters specialRegisters = new ClsSpecialRegisters();

            return new List<ITaskTab>
             {
                 new IntervalLogTab(57, true, specialRegisters,
                     new List<uint>{ 60, 94, 63, 61, 62, 95, 96, 97, 110, 473, 474,364, 365, 64, 65, 362, 68, 69, 84, 85, 224,
                    225, 99, 369, 123, 124, 125, 126, 127, 128, 129, 130, 138, 139, 140, 141, 142, 143, 144, 145,
                    379, 380, 381, 382, 1004, 175, 86, 87, 88, 122, 72, 73, 89, 74, 75,
                    91, 92, 80, 355, 367, 371, 372, 266, 267, 239 } , 16, 63),
                 new StandardLoggerTab(58, true, specialRegisters, EnumLoggerName.YearlyLog, 2),
                 new StandardLoggerTab(59, true, specialRegisters, EnumLoggerName.MonthlyLog, 3),
                 new StandardLoggerTab(60, true, specialRegisters, EnumLoggerName.DailyLog, 4),
                 new StandardLoggerTab(61, true, specialRegisters, EnumLoggerName.HourlyLog, 5),
                 new StandardLoggerTab(62, true, specialRegisters, EnumLoggerName.MinuteLog1, 6),
                 new StandardLoggerTab(63, true, specialRegisters, EnumLoggerName.MinuteLog2, 7),
                 new StandardLoggerTab(64, true, specialRegisters, EnumLoggerName.InfoLog, 1, new List<uint>{ 60, 63, 99, 369 } ),
                 new StandardLoggerTab(65, true, specialRegisters, EnumLoggerName.ConfigurationLog, 0),
                 new StandardLoggerTab(66, true, specialRegisters, EnumLoggerName.SWSuccessLog, 8, new List<uint>{ 346, 374, 376 }),
                 new StandardLoggerTab(67, true, specialRegisters, EnumLoggerName.SWAttemptLog, 9, new List<uint>{ 375, 376 })
              };
        }
    }
}
