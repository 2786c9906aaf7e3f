/*
 * Builds the ordered list of log tabs for the KWM meters and passes it through the shared feature
 * filter. FullList creates a fresh list on every call. The list holds one interval log tab,
 * thirteen standard logger tabs and a histogram tab, all sharing one special-register object and
 * the same serial-number flag. GetTabList removes the two software-update log tabs by position
 * before filtering, while GetTabListVersion2 filters the full list. Because the removal is
 * positional, the order of entries in FullList is part of the contract.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.KWM
{
    public class ClsMeters
    {
        /// <summary>
        /// Never reassigned in this class, so every tab is built with serial numbers enabled.
        /// </summary>
        private static bool _useSerialNo = true;

        /// <summary>
        /// Tab set used by KWM2170, which leaves out the SWSuccessLog and SWAttemptLog tabs.
        /// </summary>
        public static List<ITaskTab> GetTabList()
        {
            var loggers = FullList();

            // Counting from the interval tab at index 0, indexes 8 and 9 are SWSuccessLog and
            // SWAttemptLog. Inserting or reordering a tab before them in FullList would make this
            // call drop different tabs.
            loggers.RemoveRange(8, 2);

            return ClsFeatures.GetLoggerFeaturesEnum(loggers, ClsFeatures.LoggerFeatures);
        }

        /// <summary>
        /// Same filtering as GetTabList, but over all fifteen tabs, software-update logs included.
        /// </summary>
        public static List<ITaskTab> GetTabListVersion2()
        {
            return ClsFeatures.GetLoggerFeaturesEnum(FullList(), ClsFeatures.LoggerFeatures);
        }

        /// <summary>
        /// Returns a new list with new register-id lists on each call, so callers may remove
        /// entries without affecting later calls.
        /// </summary>
        private static List<ITaskTab> FullList()
        {
            // This one instance is handed to every tab in the list.
            ISpecialRegisters specialRegister = new ClsSpecialRegisters();

            // The yearly to minute tabs pass null instead of a register-id list, while the info,
            // configuration, software, service, adjust and tamper tabs name their register ids.
            // The byte after the logger name differs for each tab, and the histogram tab takes no
            // arguments.
            return new List<ITaskTab>
            {
                new IntervalLogTab((int)EnumMeterStatus.Tab7, _useSerialNo, specialRegister, new List<uint>
                {
                    68,
                    243,
                    74,
                    292,
                    299,
                    1004,
                    458,
                    409,
                    99
                }, 16, 63),


                new StandardLoggerTab((int)EnumMeterStatus.Tab8, _useSerialNo, specialRegister, EnumLoggerName.YearlyLog, 2, null),

                new StandardLoggerTab((int)EnumMeterStatus.Tab9, _useSerialNo, specialRegister, EnumLoggerName.MonthlyLog, 3, null),

                new StandardLoggerTab((int)EnumMeterStatus.Tab10, _useSerialNo, specialRegister, EnumLoggerName.DailyLog, 4, null),

                new StandardLoggerTab((int)EnumMeterStatus.Tab11, _useSerialNo, specialRegister, EnumLoggerName.HourlyLog, 5, null),

                new StandardLoggerTab((int)EnumMeterStatus.Tab12, _useSerialNo, specialRegister, EnumLoggerName.MinuteLog1, 6, null),

                new StandardLoggerTab((int)EnumMeterStatus.Tab13, _useSerialNo, specialRegister, EnumLoggerName.InfoLog, (byte)1, new List<uint>
                {
                    68,
                    243,
                    458
                }),

                new StandardLoggerTab((int)EnumMeterStatus.Tab14, _useSerialNo, specialRegister, EnumLoggerName.ConfigurationLog, (byte)0, new List<uint>
                {
                    68,
                    153,
                    394,
                    1004
                }),

                new StandardLoggerTab((int)EnumMeterStatus.Tab15, _useSerialNo, specialRegister, EnumLoggerName.SWSuccessLog, (byte)8, new List<uint>
                {
                    346,
                    374,
                    376
                }),
                new StandardLoggerTab((int)EnumMeterStatus.Tab16, _useSerialNo, specialRegister, EnumLoggerName.SWAttemptLog, (byte)9, new List<uint>
                {
                    375,
                    376
                }),
                new StandardLoggerTab((int)EnumMeterStatus.Tab17, _useSerialNo, specialRegister, EnumLoggerName.ServiceYearLog, (byte)10, new List<uint>
                {
                    450,
                    451,
                    452
                }),
                new StandardLoggerTab((int)EnumMeterStatus.Tab18, _useSerialNo, specialRegister, EnumLoggerName.ServiceMonthLog, (byte)11, new List<uint>
                {
                    300,
                    301,
                    302
                }),
                new StandardLoggerTab((int)EnumMeterStatus.Tab19, _useSerialNo, specialRegister, EnumLoggerName.AdjustLog, (byte)12, new List<uint>
                {
                    68,
                    487,
                    488,
                    489,
                    490,
                    491,
                    492,
                    493,
                    494,
                    495,
                    496,
                    497,
                    498,
                    499,
                    500,
                    501,
                    502,
                    503,
                    1004
                }),
                new StandardLoggerTab((int)EnumMeterStatus.Tab20, _useSerialNo, specialRegister, EnumLoggerName.TamperLog, (byte)13, new List<uint>
                {
                    509
                }),
                new HistogramTab()
            };
        }
    }
}
