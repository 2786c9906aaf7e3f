/*
 * Reads a fixed-depth meter logger in batches, walking log ids upward from the first id.
 * ReadSetOfEntries reads dates from register 1003 and, unless the log is date-only, times from
 * register 1002. It adds one "Register" row per non-zero date, then calls ReadLoggerRegister for
 * each selected register to fill that register's column in the same rows, matched by index.
 * ReadLoggerRegister reads plain decimal registers, decimal registers combined with additional ids
 * through SpecialRegisters.JoinRegisters, or ASCII strings. GetNumberOffEntries and GetLoggerDates
 * give callers the entry count for an id range and the selectable dates, using settings held by
 * the base class.
 */
using PeldaVex.Interfaces;
using Metertool.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Fixed logger tab that reads upward from the first id, with a fixed depth, and may store only
    /// dates.
    /// </summary>
    public class FixedLoggerTab : ClsTaskTab
    {
        /// <summary>
        /// The description and date string format are looked up per logger name, and the date-time
        /// format is fixed to "d", the .NET short date pattern.
        /// </summary>
        public FixedLoggerTab(int settingsId, bool useSerialNo, ISpecialRegisters specialRegisters, EnumLoggerName loggerName, byte logId, List<uint> standardRegisterIds,
            ushort fixedDepth, bool useOnlyDate = true, byte maxRecordsToRead = 16, byte destinationAddress = 63)
            : base(settingsId, ClsFileExtensionAndDescription.GetDescription(loggerName), EnumLoggerType.FixedLogger, loggerName, useSerialNo, logId,
                  specialRegisters, standardRegisterIds, fixedDepth, useOnlyDate, maxRecordsToRead, destinationAddress, dateStringFormat: ClsFileExtensionAndDescription.GetDateStringFormat(useOnlyDate, loggerName), dateTimeStringFormat: "d")
        {
            // Yearly, monthly and daily logs are picked by date.
            switch (loggerName)
            {
                case EnumLoggerName.YearlyLog:
                case EnumLoggerName.MonthlyLog:
                case EnumLoggerName.DailyLog:
                    LoggerSelectionType = LoggerSelectionType.Date;
                    break;
            }
        }

        /// <summary>
        /// Reads one batch from firstLogIdToRead upward, adding rows for entries with a non-zero
        /// date and then filling the selected registers.
        /// </summary>
        public override void ReadSetOfEntries(DataSet loggerDataSet, List<RegisterSelection> availableRegisters,
                                                        uint firstLogIdToRead, uint lastLogIdToRead,
                                                        out uint lastFoundLogId, out bool readingFinished,
                                                        bool dataFoundInPreviousRead, out bool connectionLost, out uint progress)
        {
            // Out values are set first, so every path leaves them defined.
            connectionLost = false;
            progress = 0;
            lastFoundLogId = firstLogIdToRead;
            readingFinished = false;


            //Kvitteringen på forespørgsel på antallet af registre er usikker.
            //Max register læsesize er 16.
            byte numberOfEntriesToRead = (byte)Math.Min((uint)MaxRecordsToRead, lastLogIdToRead - firstLogIdToRead + 1);
            // The batch size above is the range size capped at MaxRecordsToRead. For example, ids
            // 10 through 100 give 91, which is capped to 16.
            List<decimal> timestamps = new List<decimal>();
            List<DataRow> rowArray = new List<DataRow>();
            List<decimal> dateList = new List<decimal>();

            bool isSuccess;
            bool isDataAbs;
            byte unit;
            string errorMessage;

            // Ids are cast to ushort for this call, so ids above 65535 wrap.
            isSuccess = _loggerInteraction.GetHistoricalData(DestinationAddress, LogId, 1003, (ushort)firstLogIdToRead, numberOfEntriesToRead, dateList, out unit, out errorMessage);

            // If the date read succeeds but returns nothing, timestamps stays empty, the loop
            // below adds no rows, and readingFinished stays false.
            if (isSuccess && dateList.Count > 0)
            {
                // With date-only logs, each entry gets 23:59:59, so it sorts as the end of its
                // day.
                if (UseOnlyDate)
                    for (int i = 0; i < dateList.Count; i++)
                        timestamps.Add(new decimal(235959));
                else
                    isSuccess = _loggerInteraction.GetHistoricalData(DestinationAddress, LogId, 1002, (ushort)firstLogIdToRead, (byte)dateList.Count, timestamps, out unit, out errorMessage);
            }

            // Success here means the date read succeeded and, when it returned entries and times
            // were read, the time read succeeded too.
            if (isSuccess)
            {
                // The loop indexes dateList with the same i, so dateList must hold at least as
                // many entries as timestamps.
                numberOfEntriesToRead = (byte)timestamps.Count;

                // Ids rise here, e.g. first 10 with 16 entries gives a last found id of 25.
                if (timestamps.Count >= 1)
                    lastFoundLogId = lastFoundLogId + (ushort)(timestamps.Count - 1);

                for (int i = 0; i < numberOfEntriesToRead; i++)
                {
                    decimal decDate = dateList[i];
                    decimal decTime = timestamps[i];

                    // A zero date marks an empty slot, not a real entry.
                    if (decDate != decimal.Zero)
                    {
                        // Date is YYMMDD and time is HHMMSS, as in the standard logger.
                        int year = 2000 + Convert.ToInt32(decDate) / 10000;
                        // For example, 240315 gives year 2024, month 3 and day 15.
                        int month = Convert.ToInt32(decDate) % 10000 / 100;
                        int day = Convert.ToInt32(decDate) % 100;

                        // For example, a time of 134502 gives 13:45:02.
                        int hour = Convert.ToInt32(decTime) / 10000;
                        int minute = Convert.ToInt32(decTime) % 10000 / 100;
                        int second = Convert.ToInt32(decTime) % 100;
                        DateTime logDate = new DateTime(2000, 1, 1, 0, 0, 0);


                        // An invalid date or time keeps the 2000-01-01 fallback.
                        try
                        {
                            // A value out of range, such as month 13 or hour 25, makes the
                            // constructor throw, and the empty catch swallows it.
                            logDate = new DateTime(year, month, day, hour, minute, second);
                        }
                        catch
                        {
                        }

                        DataRow newRow = loggerDataSet.Tables["Register"].NewRow();

                        // Row ids rise with i, matching the upward walk of this log.
                        newRow["Id"] = firstLogIdToRead + i;
                        newRow["Date"] = logDate;
                        loggerDataSet.Tables["Register"].Rows.Add(newRow);
                        // rowArray keeps batch order, so ReadLoggerRegister can pair its i-th
                        // value with the i-th row.
                        rowArray.Add(newRow);
                    }
                    else
                    {
                        // A zero date ends the log, so the batch is cut at this index.
                        lastFoundLogId = firstLogIdToRead;
                        // The last found id becomes the id of the zero-date slot. For example,
                        // first 10 with a zero date at index 5 gives 15.
                        lastFoundLogId = lastFoundLogId + (ushort)i;

                        // The for condition is checked again after i++, so lowering the bound to i
                        // also ends the loop. Entries after the zero date are never looked at.
                        numberOfEntriesToRead = (byte)i;
                        readingFinished = true;
                    }
                }
            }
            else
            {
                // Any failed historical read lands here, and readingFinished stays false.
                connectionLost = true;
            }

            //Read all register
            if (!connectionLost)
            {
                // Registers are read only when the batch produced at least one row.
                if (rowArray.Count > 0)
                {
                    foreach (RegisterSelection regSelect in availableRegisters)
                    {
                        // Once a register read reports a lost connection, the remaining registers
                        // are skipped.
                        if (!connectionLost && regSelect.Selected)
                        {
                            // Fixed logs read the main register at the register's own destination
                            // address, not the tab's.
                            ReadLoggerRegister(loggerDataSet,
                                               regSelect.Register.DestinationAddress,
                                               (ushort)(regSelect.Register.RegisterId % 100000),
                                               regSelect.Register.Name,
                                               regSelect.Register.RegisterType,
                                               rowArray, firstLogIdToRead,
                                               numberOfEntriesToRead,
                                               regSelect.Register.AdditionalRegisterIds,
                                               regSelect.Register.AdditionalRegisterRule,
                                               out connectionLost);

                            // Progress is reported after each selected register's read, even one
                            // that lost the connection. A full batch therefore counts entries
                            // times selected registers.
                            OnProgessed(numberOfEntriesToRead);
                            progress += numberOfEntriesToRead;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills one register column across the batch rows. It reads from the same first id and
        /// entry count as the dates, so values line up with rows by index. The meter must not
        /// return more values than there are rows. Any failed read sets connectionLost.
        /// </summary>
        private void ReadLoggerRegister(DataSet loggerDataSet, byte destinationAddress, ushort registerId, string registerName, ClsRegister.EnumRegisterType registerType, List<DataRow> rowArray,
                                        uint firstLogIdToRead, ushort numberOfEntriesToRead, List<ushort> additionalRegisterIds, int additionalRegisterRule,
                                        out bool connectionLost)
        {
            byte unit;
            bool isSuccess;
            List<decimal> registerValues;
            connectionLost = false;

            if (registerType != ClsRegister.EnumRegisterType.IsStringAscii)
            {
                registerValues = new List<decimal>();

                string errorMessage;
                isSuccess = _loggerInteraction.GetHistoricalData(destinationAddress, LogId, registerId, (ushort)firstLogIdToRead, (byte)numberOfEntriesToRead, registerValues, out unit, out errorMessage);

                if (isSuccess)
                {
                    if (registerValues.Count > 0)
                    {
                        // The unit is stored in the first RegisterUnit row, and only when at least
                        // one value came back.
                        loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;

                        if (additionalRegisterIds == null)
                        {
                            for (int i = 0; i < registerValues.Count; i++)
                            {
                                DataRow row = rowArray[i];
                                decimal value = registerValues[i];

                                row[registerName] = clsUtils.GetRegisterValue(value, unit, registerType);
                            }

                            // The graph receives the raw decimal values, paired with the dates of
                            // every row in the batch.
                            OnNewGraphData(registerName, rowArray.Select(r => (DateTime)r["Date"]).ToList(), registerValues);
                        }
                        else
                        {
                            // values[0] holds the main register, and values[j] holds the j-th
                            // additional id.
                            List<List<decimal>> values = new List<List<decimal>> { registerValues };

                            foreach (ushort registerId2 in additionalRegisterIds)
                            {
                                registerValues = new List<decimal>();

                                // After the first failed read no further reads are made. An empty
                                // list is still added, so values stays indexed by register.
                                if (isSuccess)
                                {
                                    byte unit2;
                                    // Additional registers are read at the same
                                    // destination address as the main register.
                                    isSuccess = _loggerInteraction.GetHistoricalData(destinationAddress, LogId, registerId2, (ushort)firstLogIdToRead, (byte)numberOfEntriesToRead, registerValues, out unit2, out errorMessage);
                                }

                                values.Add(registerValues);
                            }

                            // If any additional read failed, the whole column is left unfilled for
                            // this batch and the connection is reported lost.
                            if (isSuccess)
                            {
                                for (int i = 0; i < values[0].Count; i++)
                                {
                                    DataRow row = rowArray[i];
                                    List<decimal> additionalValues = new List<decimal>();
                                    // Each additional list must be at least as long as the main
                                    // list.
                                    for (int j = 0; j < additionalRegisterIds.Count + 1; j++)
                                    {
                                        // With two additional ids, each row joins three values:
                                        // the main one and then one from each additional id.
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
                // ASCII registers are written as read, with no unit conversion and no graph data.
                List<string> registerValuesString = new List<string>();

                if (_loggerInteraction.GetHistoricalData(destinationAddress, LogId, registerId, (ushort)firstLogIdToRead, (byte)numberOfEntriesToRead, registerValuesString, out unit, out string errorMessage))
                {
                    if (registerValuesString.Count > 0)
                    {
                        loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;

                        for (int i = 0; i < registerValuesString.Count; i++)
                        {
                            rowArray[i][registerName] = registerValuesString[i];
                        }
                    }
                }
                else
                {
                    // This is the end of the method, so no early return is needed here.
                    connectionLost = true;
                }
            }
        }

        /// <summary>
        /// For example, ids 10 through 25 give 16 entries.
        /// </summary>
        public override uint GetNumberOffEntries(uint firstLogIdToRead, uint lastLogIdToRead)
        {
            // Fixed logs count upward, so the count is last minus first plus one.
            return lastLogIdToRead - firstLogIdToRead + 1;
        }

        public override bool GetLoggerDates(ushort fixedDepth, out List<(string, object)> fixedLoggerDates, out List<uint> registerIds, out string errorMessage, out string stackTraceIfError)
        {
            // Register ids come from the constructor list, not from the meter.
            registerIds = StandardRegisterIds;

            // The tab's own FixedDepth, DateStringFormat and UseOnlyDate from the constructor are
            // passed on. The success flag and all outputs come straight from this call.
            return _loggerInteraction.GetFixedLoggerDates(DestinationAddress, LogId, FixedDepth, DateStringFormat, UseOnlyDate, out fixedLoggerDates, out errorMessage, out stackTraceIfError);
        }
    }
}
