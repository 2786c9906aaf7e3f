/*
 * Declares meter-level tab settings: meter names, a data directory, the list of logger tabs and a
 * protected logger address. Also defines the logger type enum, and a logger name enum whose values
 * are single bits.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.Common
{
    public interface ITabSettings
    {
        string MeterName();
        string MeterNameShort();
        string DataDir();
        List<ITaskTab> GetTabList();
        uint ProtectedLoggerAddress();
    }
    public enum EnumLoggerType
    {
        Histogram = 0,
        StandardLogger = 1,
        IntervalLogger = 2,
        FixedLogger = 3,
        KmpLogger = 4,
        HourLogger = 5
    }

    /// <summary>
    /// Each named value is a distinct power of two, so values can be combined as bits; All is
    /// int.MaxValue, which sets every bit from 0 to 30 and so covers every named logger.
    /// </summary>
    public enum EnumLoggerName
    {
        ServiceYearLog = 1,
        ServiceMonthLog = 2,
        ValveEventLog = 4,
        YearlyLog = 8,
        MonthlyLog = 16,
        DailyLog = 32,
        HourlyLog = 64,
        MinuteLog1 = 128,
        MinuteLog2 = 256,
        InfoLog = 512,
        ConfigurationLog = 1024,
        SWSuccessLog = 2048,
        SWAttemptLog = 4096,
        ValveMovementLog = 8192,
        AdjustLog = 16384,
        TamperLog = 32768,
        PressureLog = 65536,
        IntervalLogger = 131072,
        Histogram = 262144,
        KmpLogger = 524288,
        All = 2147483647
    }
}
