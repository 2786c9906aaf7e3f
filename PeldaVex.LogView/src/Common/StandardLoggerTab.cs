/*
 * Reads a standard device logger into the shared DataSet, one batch of entries per
 * ReadSetOfEntries call. Log ids count downward: GetFirstAndLastId turns offsets into ids counted
 * back from the latest id, while GetNumberOffEntries and AdvanceLogId both treat first as the
 * higher id. A batch first reads a date register and a time register to build one DataRow per
 * entry. ReadLoggerRegister then fills each selected register's column in those rows, as text, as
 * formatted numbers, or as several registers joined into one value.
 */
using Caliburn.Micro;
using PeldaVex.Interfaces;
using Metertool.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Xamarin.Essentials;

namespace PeldaVex.LogView.Common
{
    public class StandardLoggerTab : ClsTaskTab
    {
        public StandardLoggerTab(int settingsId, bool useSerialNo, ISpecialRegisters specialRegisters, EnumLoggerName loggerName, byte logId, List<uint> standardRegisterIds = null)
            : base(settingsId, ClsFileExtensionAndDescription.GetDescription(loggerName), EnumLoggerType.StandardLogger, loggerName, useSerialNo, logId, specialRegisters, standardRegisterIds, dateStringFormat: "g")
        {
            // Only yearly, monthly and daily logs switch to date-based selection; other logger
            // names keep whatever the base constructor set.
            switch (loggerName)
            {
                case EnumLoggerName.YearlyLog:
                case EnumLoggerName.MonthlyLog:
                case EnumLoggerName.DailyLog:
                    LoggerSelectionType = LoggerSelectionType.Date;
                    break;
            }
        }

        public override void ReadSetOfEntries(DataSet loggerDataSet, List<RegisterSelection> availableRegisters,
                                                        uint firstLogIdToRead, uint lastLogIdToRead,
                                                        out uint lastFoundLogId, out bool readingFinished,
                                                        bool dataFoundInPreviousRead, out bool connectionLost, out uint progress)
        {
            // Ids run downward, so the batch size computed below is first - last + 1, capped at
            // MaxRecordsToRead and cast to byte. For example, first 100, last 60 and
            // MaxRecordsToRead 16 give 16 entries, and lastFoundLogId later becomes 85.
            lastFoundLogId = firstLogIdToRead;
            readingFinished = false;
            connectionLost = false;
            progress = 0;

            //Kvitteringen på forespørgsel på antallet af registre er usikker.
            //Max register læsesize er 16.
            byte numberOfEntriesToRead = (byte)Math.Min(MaxRecordsToRead, firstLogIdToRead - lastLogIdToRead + 1);
            List<decimal> timestamps = new List<decimal>();
            List<DataRow> rowArray = new List<DataRow>();

            bool isSuccess;
            List<decimal> date;
            bool isDataAbs, isRespOk;
            byte unit;
            string errorMessage;
            string stackTrace;

            // Register 1003 supplies one date per entry, decoded below as YYMMDD. Only when it
            // returns something is register 1002 read for the same number of entries, decoded as
            // HHMMSS, so the two lists pair up by index. Otherwise timestamps stays empty.
            isSuccess = _loggerInteraction.GetLogIdPastAbs(DestinationAddress, LogId, 1003, firstLogIdToRead, numberOfEntriesToRead, out date, out unit, out isDataAbs, out errorMessage, out stackTrace);
            if (isSuccess && date.Count > 0)
            {
                isDataAbs = false;
                isSuccess = _loggerInteraction.GetLogIdPastAbs(DestinationAddress, LogId, 1002, firstLogIdToRead, (byte)date.Count, out timestamps, out unit, out isDataAbs, out stackTrace, out errorMessage);
            }

            // Absolute data marks this as the final batch. With no times, or with exactly one date
            // and one time, the method returns without adding rows.
            if (isSuccess && isDataAbs)
            {
                readingFinished = true;

                if (timestamps.Count == 0)
                    return;

                if (date.Count == 1 && timestamps.Count == 1)
                    return;
            }

            if (isSuccess)
            {
                // The time list length becomes the entry count, and lastFoundLogId steps down by
                // count - 1, so first 100 with 16 times gives 85.
                numberOfEntriesToRead = (byte)timestamps.Count;

                if (timestamps.Count >= 1)
                    lastFoundLogId = lastFoundLogId - (ushort)(timestamps.Count - 1);

                for (int i = 0; i < numberOfEntriesToRead; i++)
                {
                    decimal decDate = date[i];
                    decimal decTime = timestamps[i];

                    // A zero date adds no row. It sets lastFoundLogId to firstLogIdToRead + i and
                    // cuts the count to i, which also ends the loop because the count is its
                    // bound, and flags reading as finished.
                    if (decDate != decimal.Zero)
                    {
                        // For example, decDate 240315 gives year 2024, month 3, day 15, and
                        // decTime 143005 gives 14:30:05.
                        int year = 2000 + Convert.ToInt32(decDate) / 10000;
                        int month = Convert.ToInt32(decDate) % 10000 / 100;
                        int day = Convert.ToInt32(decDate) % 100;

                        int hour = Convert.ToInt32(decTime) / 10000;
                        int minute = Convert.ToInt32(decTime) % 10000 / 100;
                        int second = Convert.ToInt32(decTime) % 100;
                        // Fallback kept when the decoded parts form no valid date: the constructor
                        // below then throws and the exception is swallowed.
                        DateTime logDate = new DateTime(2000, 1, 1, 0, 0, 0);


                        try
                        {
                            logDate = new DateTime(year, month, day, hour, minute, second);
                        }
                        catch
                        {
                        }

                        DataRow newRow = loggerDataSet.Tables["Register"].NewRow();

                        // Row Ids count up from firstLogIdToRead by the position in the batch,
                        // even though the log ids themselves count down.
                        newRow["Id"] = (int)firstLogIdToRead + i;
                        newRow["Date"] = logDate;
                        loggerDataSet.Tables["Register"].Rows.Add(newRow);
                        rowArray.Add(newRow);
                    }
                    else
                    {
                        lastFoundLogId = firstLogIdToRead;
                        lastFoundLogId = lastFoundLogId + (ushort)i;

                        numberOfEntriesToRead = (byte)i;
                        readingFinished = true;
                    }
                }
            }
            else
            {
                connectionLost = true;
            }

            //Read all register
            if (!connectionLost)
            {
                if (rowArray.Count > 0)
                {
                    // Only selected registers are read, and once one read loses the connection the
                    // remaining ones are skipped. progress grows by the entry count for each
                    // register read.
                    foreach (RegisterSelection regSelect in availableRegisters)
                    {
                        if (!connectionLost && regSelect.Selected)
                        {
                            ReadLoggerRegister(loggerDataSet,
                                               (ushort)(regSelect.Register.RegisterId % 100000),
                                               regSelect.Register.Name,
                                               regSelect.Register.RegisterType,
                                               rowArray,
                                               firstLogIdToRead,
                                               numberOfEntriesToRead,
                                               regSelect.Register.AdditionalRegisterIds,
                                               regSelect.Register.AdditionalRegisterRule,
                                               out connectionLost);

                            OnProgessed(numberOfEntriesToRead);
                            progress += numberOfEntriesToRead;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills one register column across the batch rows by position. ASCII string registers are
        /// copied as text. Other registers are formatted through clsUtils.GetRegisterValue and
        /// SpecialRegisters.UpdateDataRow, or, when additional ids are given, read together and
        /// merged by SpecialRegisters.JoinRegisters. The unit goes into row 0 of RegisterUnit, and
        /// an empty result leaves the rows untouched.
        /// </summary>
        private void ReadLoggerRegister(DataSet loggerDataSet, ushort registerId, string registerName, ClsRegister.EnumRegisterType registerType, List<DataRow> rowArray,
                                        uint firstLogIdToRead, ushort numberOfEntriesToRead, List<ushort> additionalRegisterIds, int additionalRegisterRule,
                                        out bool connectionLost)
        {
            connectionLost = false;
            byte unit;
            bool isSuccess;
            List<decimal> registerValues;

            if (registerType != ClsRegister.EnumRegisterType.IsStringAscii)
            {
                bool isDataAbs;
                string errorMessage;
                string stackTrace;

                isSuccess = _loggerInteraction.GetLogIdPastAbs(DestinationAddress, LogId, registerId, firstLogIdToRead, (byte)numberOfEntriesToRead, out registerValues, out unit, out isDataAbs, out errorMessage, out stackTrace);

                if (isSuccess)
                {
                    if (registerValues.Count > 0)
                    {
                        loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;

                        if (additionalRegisterIds == null)
                        {

                            // With isDataAbs set, the final value is not written to a row, though
                            // the graph still receives the full value list.
                            for (int i = 0; i < (isDataAbs ? registerValues.Count - 1 : registerValues.Count); i++)
                            {
                                DataRow row = rowArray[i];
                                decimal value = registerValues[i];

                                row[registerName] = clsUtils.GetRegisterValue(value, unit, registerType);
                                SpecialRegisters.UpdateDataRow(row);
                            }


                            OnNewGraphData(registerName, rowArray.Select(r => (DateTime)r["Date"]).ToList(), registerValues);
                        }
                        else
                        {
                            // values holds the primary list first and then one list per additional
                            // id in order, so values[j][i] is register j's i-th entry and
                            // JoinRegisters receives them in that order.
                            List<List<decimal>> values = new List<List<decimal>> { registerValues };

                            foreach (ushort registerId2 in additionalRegisterIds)
                            {
                                // After a failed read no further requests are made, but the
                                // previous list is added again, so values keeps one list per id.
                                // The failure then sets connectionLost.
                                if (isSuccess)
                                {
                                    byte unit2;
                                    isSuccess = _loggerInteraction.GetLogIdPastAbs(DestinationAddress, LogId, registerId2, firstLogIdToRead, (byte)numberOfEntriesToRead, out registerValues, out unit2, out isDataAbs, out errorMessage, out stackTrace);
                                }

                                values.Add(registerValues);
                            }

                            if (isSuccess)
                            {
                                // The row count comes from the primary list, reduced by one when
                                // the last read reported absolute data.
                                for (int i = 0; i < (isDataAbs ? values[0].Count - 1 : values[0].Count); i++)
                                {
                                    DataRow row = rowArray[i];
                                    List<decimal> additionalValues = new List<decimal>();
                                    for (int j = 0; j < additionalRegisterIds.Count + 1; j++)
                                    {
                                        additionalValues.Add(values[j][i]);
                                    }
                                    row[registerName] = SpecialRegisters.JoinRegisters(additionalValues, additionalRegisterRule);
                                }
                            }
                            else
                            {
                                connectionLost = true;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    connectionLost = true;
                    return;
                }
            }
            else
            {
                // Text registers use the string overload of GetLogIdPastAbs and skip formatting,
                // UpdateDataRow and graph data.
                if (_loggerInteraction.GetLogIdPastAbs(DestinationAddress, LogId, registerId, firstLogIdToRead, (byte)numberOfEntriesToRead, out List<string> registerStrings, out unit, out bool isDataAbs, out string errorMessage, out string stackTrace))
                {
                    if (registerStrings.Count > 0)
                    {
                        loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;

                        for (int i = 0; i < (isDataAbs ? registerStrings.Count - 1 : registerStrings.Count); i++)
                        {
                            rowArray[i][registerName] = registerStrings[i];
                        }
                    }
                }
                else
                {
                    connectionLost = true;
                }
            }
        }

        public override void GetFirstAndLastId(uint loggerOffsetLow, uint loggerOffsetHigh, out uint firstLogIdToRead, out uint lastLogIdToRead)
        {
            _loggerInteraction.GetFirstAndLatestLogId(DestinationAddress, LogId, out uint firstAvailableLogId, out uint latestLogId, out string errorMessage, out string stackTraceIfError);

            // Offsets count back from the latest id, with 1 meaning the latest itself. Latest 500
            // with offsets 1 and 50 gives first 500 and last 451.
            firstLogIdToRead = latestLogId - (loggerOffsetLow - 1);
            lastLogIdToRead = latestLogId - (loggerOffsetHigh - 1); ;
        }

        /// <summary>
        /// Inclusive count of a descending range: 500 down to 451 gives 50.
        /// </summary>
        public override uint GetNumberOffEntries(uint firstLogIdToRead, uint lastLogIdToRead)
        {
            return firstLogIdToRead - lastLogIdToRead + 1;
        }

        public override bool GetLoggerDates(ushort depth, out List<(string, object)> loggerDates, out List<uint> registerIds, out string errorMessage, out string stackTraceIfError)
        {
            // GetLogConfiguration replaces depth and fills registerIds before
            // GetStandardLoggerDates uses that depth. Only the second call's success, message and
            // stack trace are returned.
            _loggerInteraction.GetLogConfiguration(DestinationAddress, LogId, StandardRegisterIds, out depth, out registerIds, out errorMessage, out string metertoolConfigFilename);

            return _loggerInteraction.GetStandardLoggerDates(DestinationAddress, LogId, depth, DateStringFormat, out loggerDates, out errorMessage, out stackTraceIfError);
        }

        /// <summary>
        /// The next entry to read is one id lower, matching the descending ranges above.
        /// </summary>
        public override uint AdvanceLogId(uint logId)
        {
            return logId - 1;
        }
    }
}
