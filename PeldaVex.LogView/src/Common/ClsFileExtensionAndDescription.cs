/*
 * Maps each EnumLoggerName to the strings the log viewer needs for it: a localized description, a
 * file extension and a .NET date format string. The methods are independent switch lookups with no
 * shared state. Logger names missing from a switch give an empty description or extension, while
 * the date format falls back to the useOnlyDate rule. StandardLoggerTab builds its tab description
 * from GetDescription.
 */
using Metertool.Localization;

namespace PeldaVex.LogView.Common
{
    public static class ClsFileExtensionAndDescription
    {
        /// <summary>
        /// Returns the dateStingFormat that is used when datestring should contain date and time or only date
        /// </summary>
        /// <param name="useOnlyDate"></param>
        /// <returns></returns>
        public static string GetDateStringFormat(bool useOnlyDate, EnumLoggerName loggerName)
        {
            // Yearly, monthly and daily logs always get "g" (short date plus short time), even
            // when useOnlyDate is true. Every other logger gets "d" (short date only) when
            // useOnlyDate is true, and "g" otherwise.
            switch (loggerName)
            {
                case EnumLoggerName.YearlyLog:
                case EnumLoggerName.MonthlyLog:
                case EnumLoggerName.DailyLog:
                    return "g";
            }

            if (!useOnlyDate)
                return "g";

            return "d";
        }

        /// <summary>
        /// Returns the localized resource text for the logger name, where IntervalLogger maps to
        /// the IntervalLog resource. A name not listed yields an empty string rather than an
        /// exception, so the caller gets a blank description.
        /// </summary>
        public static string GetDescription(EnumLoggerName loggerName)
        {
            switch (loggerName)
            {
                case EnumLoggerName.ServiceYearLog:
                    return Resources.ServiceYearLog;
                case EnumLoggerName.ServiceMonthLog:
                    return Resources.ServiceMonthLog;
                case EnumLoggerName.ValveEventLog:
                    return Resources.ValveEventLog;
                case EnumLoggerName.YearlyLog:
                    return Resources.YearlyLog;
                case EnumLoggerName.MonthlyLog:
                    return Resources.MonthlyLog;
                case EnumLoggerName.DailyLog:
                    return Resources.DailyLog;
                case EnumLoggerName.HourlyLog:
                    return Resources.HourlyLog;
                case EnumLoggerName.MinuteLog1:
                    return Resources.MinuteLog1;
                case EnumLoggerName.MinuteLog2:
                    return Resources.MinuteLog2;
                case EnumLoggerName.InfoLog:
                    return Resources.InfoLog;
                case EnumLoggerName.ConfigurationLog:
                    return Resources.ConfigurationLog;
                case EnumLoggerName.SWSuccessLog:                    
                    return Resources.SWSuccessLog;
                case EnumLoggerName.SWAttemptLog:
                    return Resources.SWAttemptLog;
                case EnumLoggerName.ValveMovementLog:
                    return Resources.ValveMovementLog;
                case EnumLoggerName.AdjustLog:
                    return Resources.AdjustLog;
                case EnumLoggerName.TamperLog:
                    return Resources.TamperLog;
                case EnumLoggerName.PressureLog:
                    return Resources.PressureLog;
                case EnumLoggerName.IntervalLogger:
                    return Resources.IntervalLog;
                case EnumLoggerName.Histogram:
                    return Resources.Histogram;
                case EnumLoggerName.KmpLogger:
                    return Resources.KmpLogger;
                default:
                    return "";
            }             
        }

        /// <summary>
        /// Extensions have no leading dot and mostly repeat the enum member name. The exceptions
        /// are YearlyLog, MonthlyLog, DailyLog, HourlyLog and IntervalLogger, which become YearLog,
        /// MonthLog, DayLog, HourLog and IntervalLog. Unlisted names give an empty string.
        /// </summary>
        public static string GetFileExtension(EnumLoggerName loggerName)
        {
            switch (loggerName)
            {
                case EnumLoggerName.ServiceYearLog:
                    return "ServiceYearLog";
                case EnumLoggerName.ServiceMonthLog:
                    return "ServiceMonthLog";
                case EnumLoggerName.ValveEventLog:
                    return "ValveEventLog";
                case EnumLoggerName.YearlyLog:
                    return "YearLog";
                case EnumLoggerName.MonthlyLog:
                    return "MonthLog";
                case EnumLoggerName.DailyLog:
                    return "DayLog";
                case EnumLoggerName.HourlyLog:
                    return "HourLog";
                case EnumLoggerName.MinuteLog1:
                    return "MinuteLog1";
                case EnumLoggerName.MinuteLog2:
                    return "MinuteLog2";
                case EnumLoggerName.InfoLog:
                    return "InfoLog";
                case EnumLoggerName.ConfigurationLog:
                    return "ConfigurationLog";
                case EnumLoggerName.SWSuccessLog:
                    return "SWSuccessLog";
                case EnumLoggerName.SWAttemptLog:
                    return "SWAttemptLog";
                case EnumLoggerName.ValveMovementLog:
                    return "ValveMovementLog";
                case EnumLoggerName.AdjustLog:
                    return "AdjustLog";
                case EnumLoggerName.TamperLog:
                    return "TamperLog";
                case EnumLoggerName.PressureLog:
                    return "PressureLog";
                case EnumLoggerName.IntervalLogger:
                    return "IntervalLog";
                case EnumLoggerName.Histogram:
                    return "Histogram";
                case EnumLoggerName.KmpLogger:
                    return "KmpLogger";
                default:
                    return "";
            }
        }
    }
}
