/*
 * Describes one logger tab as the view sees it. It carries fixed properties (ids, file naming,
 * date formats, limits, destination address), the tab's ILoggerSettings and ISpecialRegisters, and
 * the methods a reader needs. Those methods initialize communication, turn an offset pair into a
 * first and last log id, step and count ids, read entries into a DataSet, and read serial and
 * customer numbers. Progress and graph points come back through the two events. The nested
 * LoggerSelectionType enum tells how a range is chosen: by date and time, date, time or id.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PeldaVex.LogView.Common
{
    public interface ITaskTab
    {
        int SettingsId { get; }
        string Description { get; }
        EnumLoggerType LoggerType { get; }
        EnumLoggerName LoggerName { get; }
        string FileExtension { get; }
        string FileName { get; }
        ILoggerSettings LoggerSettings { get; }
        ISpecialRegisters SpecialRegisters { get; }
        byte LogId { get; }
        List<uint> StandardRegisterIds { get; }
        ushort FixedDepth { get; }
        bool UseOnlyDate { get; }
        byte MaxRecordsToRead { get; }
        byte DestinationAddress { get; }
        string Headline { get; }
        bool ShowClearKmpButton { get; }
        string ModuleName { get; }
        string DateStringFormat { get; set; }
        string DateTimeStringFormat { get; }
        LoggerSelectionType LoggerSelectionType { get; }
        void InitializeCommunication(ClsMain loggerCommunication);
        void GetFirstAndLastId(uint offsetLow, uint offsetHigh, out uint firstLogIdToRead, out uint lastLogIdToRead);
        uint AdvanceLogId(uint logId);
        uint GetNumberOffEntries(uint firstLogIdToRead, uint lastLogIdToRead);
        /// <summary>
        /// Results come back only through out parameters: the last log id found, whether reading
        /// has finished, whether the connection dropped, and a progress value; the caller passes in
        /// whether the previous call found data.
        /// </summary>
        void ReadSetOfEntries(DataSet loggerDataSet, List<RegisterSelection> availableRegisters, uint firstLogIdToRead, uint lastLogIdToRead, out uint lastFoundLogId, out bool readingFinished, bool dataFoundInPreviousRead, out bool connectionLost, out uint progress);
        bool GetLoggerDates(ushort fixedDepth, out List<(string, object)> fixedLoggerDates, out List<uint> registerIds, out string errorMessage, out string stackTraceIfError);
        void ReadSerialNo(DataSet loggerDataSet, out bool connectionLost);
        void ReadCustomerNo(DataSet loggerDataSet, out bool connectionLost);
        /// <summary>
        /// Each raised event carries a string together with matching lists of timestamps and
        /// decimal values.
        /// </summary>
        event Action<string, List<DateTime>, List<decimal>> NewGraphData;
        event Action<uint> Progessed;
    }
    public enum LoggerSelectionType
    {
        DateAndTime,
        Date,
        Time,
        Id
    }
}
