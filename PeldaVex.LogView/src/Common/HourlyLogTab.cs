/*
 * Shows a logger's hourly history one day at a time. GetLoggerDates first checks that the module
 * code given for the tab matches the module ID read from the device, or accepts the internal mode,
 * and then builds a list of days counting back from the newest stored hour timestamp. Each list
 * position later serves as a log id: ReadSetOfEntries looks up that day in _loggerDates, packs it
 * into two 16-bit timestamp words, creates one row per hour timestamp returned, and then fills
 * each register's hourly values into those rows. GetNumberOffEntries resets the row Id counter, so
 * each new read sequence numbers its rows from 1.
 */
using PeldaVex.Interfaces;
using Metertool.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeldaVex.LogView.Common
{
    public class HourlyLogTab : ClsTaskTab
    {
        /// <summary>
        /// Source of the Id column for rows created by ReadSetOfEntries. It keeps increasing across
        /// calls and is reset only by GetNumberOffEntries.
        /// </summary>
        private uint _idCounter;

        private DateTime _displayDateEnd = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Selectable days, keyed by their position as a string. ReadSetOfEntries uses the log id
        /// as an index into this list, so list order must stay aligned with the keys.
        /// </summary>
        private List<(string Key, DateTime Date)> _loggerDates = new List<(string Key, DateTime Date)>();

        public HourlyLogTab(int settingsId, bool useSerialNo, ISpecialRegisters specialRegisters, List<uint> standardRegisterIds,
                            string description, string fileExtension, ushort fixedDepth, bool useOnlyDate,
                            byte maxRecordsToRead, byte destinationAddress, string headline, bool showClearKmpButton,
                            string moduleName)
            : base(settingsId, description, EnumLoggerType.HourLogger, EnumLoggerName.HourlyLog, useSerialNo, 0, specialRegisters, standardRegisterIds,
                   fixedDepth, useOnlyDate, maxRecordsToRead, destinationAddress, headline, showClearKmpButton, moduleName)
        {
            // Entries are picked from a list of dates rather than by a range of ids.
            LoggerSelectionType = LoggerSelectionType.Date;
        }

        public override bool GetLoggerDates(ushort fixedDepth, out List<(string, object)> fixedLoggerDates, out List<uint> registerIds, out string errorMessage, out string stackTraceIfError)
        {
            // The day count comes from the FixedDepth property inside MakeListOfDays, and the
            // register ids are always StandardRegisterIds.
            registerIds = StandardRegisterIds;
            stackTraceIfError = "";

            return TestModuleType(ModuleName, out fixedLoggerDates, out errorMessage);
        }

        private bool TestModuleType(string moduleType, out List<(string, object)> itemsList, out string strErrorMessage)
        {
            itemsList = new List<(string Item1, object Item2)>();
            strErrorMessage = "";
            bool isSuccess = false;
            string moduleName = "";

            // Only the five listed module codes are checked against the device, and "internal"
            // skips that check; any other moduleType fails with UnknownModule. If the module
            // matches but the newest date cannot be read, the result is still true, with an empty
            // list and no message.
            switch (moduleType)
            {
                case "6702":
                case "6703":
                case "6705":
                case "6708":
                case "6709":
                    {
                        // A failed device read yields an empty name, which never equals a listed
                        // code, so the check fails.
                        moduleName = GetCurrentTopModuleType();
                        isSuccess = moduleName == moduleType;
                        break;
                    }
                case "internal":
                    {
                        //Internal testmode, just accept and return all entries
                        isSuccess = true;
                        break;
                    }
            }

            if (isSuccess)
            {
                MakeListOfDays(out itemsList);
            }
            else
            {
                strErrorMessage = Resources.UnknownModule;
            }

            return (isSuccess);
        }

        private string GetCurrentTopModuleType()
        {
            string metertoolConfigFilename = "";

            try
            {
                List<ushort> registerIds = new List<ushort> { 157 }; //Module ID            
                List<byte> units;
                string errorMessage;

                // The returned value is matched against fixed codes, for example 6702_0000
                // (67020000) becomes "6702". Any other value, a failed read or any exception
                // leaves the result empty.
                if (_loggerInteraction.GetData(63, registerIds, out List<decimal> registerValues, out units, out errorMessage))
                {
                    decimal value = registerValues[0];

                    switch (value)
                    {
                        case 6702_0000:
                            metertoolConfigFilename = "6702";
                            break;
                        case 6703_0000:
                            metertoolConfigFilename = "6703";
                            break;
                        case 6705_0000:
                            metertoolConfigFilename = "6705";
                            break;
                        case 6708_0000:
                            metertoolConfigFilename = "6708";
                            break;
                        case 6709_0000:
                            metertoolConfigFilename = "6709";
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            { }

            return metertoolConfigFilename;
        }

        private bool MakeListOfDays(out List<(string Item1, object Item2)> cmbItemsList)
        {
            cmbItemsList = new List<(string Item1, object Item2)>();

            if (GetNewestDate(out DateTime newestDate, out string errorMessage))
            {
                _displayDateEnd = newestDate;
                cmbItemsList.Add((0.ToString(), newestDate));
                // _loggerDates is cleared here, so calling this again replaces the previous set.
                _loggerDates.Clear();
                _loggerDates.Add((0.ToString(), newestDate));

                // Entry 0 keeps the newest timestamp including its time of day, and later entries
                // are the midnights of each earlier day. For example, newest 15 March 14:00 with
                // FixedDepth 3 gives 0 → 15 March 14:00, 1 → 14 March 00:00 and 2 → 13 March
                // 00:00. With FixedDepth 1 or less, only entry 0 exists.
                DateTime dateIterator = new DateTime(newestDate.Year, newestDate.Month, newestDate.Day);
                for (int i = 1; i < FixedDepth; i++)
                {
                    dateIterator = dateIterator.AddDays(-1);
                    cmbItemsList.Add((i.ToString(), dateIterator));
                    _loggerDates.Add((i.ToString(), dateIterator));
                }

                return true;
            }
            else
            {
                return false;
            }

        }

        private bool GetNewestDate(out DateTime newestDate, out string errorMessage)
        {
            newestDate = DateTime.Now;

            // Both timestamp words are 0xFFFF here, unlike ReadSetOfEntries, which encodes a
            // specific day. The first returned item is taken as the newest. An empty list and a
            // failed read both return false, each with its own message.
            if (_loggerInteraction.GetHistoricalHourDataTimeStamps(DestinationAddress, 0xFFFF, 0xFFFF, out List<DateTime> dateTimeStampsAll, out errorMessage))
            {
                if (dateTimeStampsAll.Count == 0)
                {
                    errorMessage = Resources.ThereIsNoDataInTheLogger;
                    return false;
                }
                else
                {
                    newestDate = dateTimeStampsAll[0];
                }
            }
            else
            {
                errorMessage = Resources.UnableToReadData;
                return false;
            }

            return true;
        }

        public override void ReadSetOfEntries(DataSet loggerDataSet, List<RegisterSelection> availableRegisters,
                                                            uint firstLogIdToRead, uint lastLogIdToRead,
                                                            out uint lastFoundLogId, out bool readingFinished,
                                                            bool dataFoundInPreviousRead, out bool connectionLost, out uint progress)
        {
            readingFinished = false;
            progress = 0;
            connectionLost = false;

            // firstLogIdToRead indexes _loggerDates, and only that one day is read per call.
            // readingFinished stays false and lastFoundLogId echoes the index.
            DateTime date = _loggerDates[(int)firstLogIdToRead].Date;
            lastFoundLogId = firstLogIdToRead;

            List<DataRow> rowArray = new List<DataRow>();

            var year = date.Year % 100;
            var month = date.Month;
            var day = date.Day;
            var hour = date.Hour;

            // Each word packs two bytes: year of century high with month low, then day high with
            // hour low. For example, year%100 = 24, month 3, day 15, hour 14 gives 24*256+3 = 6147
            // and 15*256+14 = 3854. Only entry 0 of _loggerDates can carry a non-zero hour.
            ushort timestamp1 = (ushort)(year * 256 + month);
            ushort timestamp2 = (ushort)(day * 256 + hour);

            bool isSuccess;
            string errorMessage;

            // The timestamps returned for the day define the rows, one per timestamp, each given
            // the next _idCounter value.
            isSuccess = _loggerInteraction.GetHistoricalHourDataTimeStamps(DestinationAddress, timestamp1, timestamp2, out List<DateTime> dateTimeStamps24Hours, out errorMessage);

            if (isSuccess)
            {
                foreach (var dateTimeStamp in dateTimeStamps24Hours)
                {
                    ++_idCounter;
                    DataRow newRow = loggerDataSet.Tables["Register"].NewRow();

                    newRow["Id"] = _idCounter;
                    newRow["Date"] = dateTimeStamp;

                    loggerDataSet.Tables["Register"].Rows.Add(newRow);
                    rowArray.Add(newRow);
                }
            }
            else
            {
                connectionLost = true;
            }

            if (!connectionLost && rowArray.Count > 0)
            {
                // Every register in availableRegisters is read into the new rows, without checking
                // Selected, and one progress unit is reported per register.
                foreach (RegisterSelection regSelect in availableRegisters)
                {
                    ReadFor24HoursRegister(loggerDataSet,
                        (ushort)(regSelect.Register.RegisterId % 100000),
                        regSelect.Register.Name,
                        rowArray, timestamp1, timestamp2,
                        out connectionLost);

                    OnProgessed(1);
                }
            }
        }

        /// <summary>
        /// Values are matched to rows by position, so the i-th value goes into the row of the i-th
        /// timestamp. The unit is stored in row 0 of RegisterUnit and each value is formatted as a
        /// decimal register. An empty result leaves the rows untouched, and a failed read sets
        /// connectionLost.
        /// </summary>
        private void ReadFor24HoursRegister(DataSet loggerDataSet, ushort registerId, string registerName, List<DataRow> rowArray, ushort timestamp1, ushort timestamp2, out bool connectionLost)
        {
            connectionLost = false;

            if (_loggerInteraction.GetHistHourData(DestinationAddress, registerId, timestamp1, timestamp2, out List<decimal> registerValues, out byte unit, out string errorMessage))
            {
                if (registerValues.Count > 0)
                {
                    loggerDataSet.Tables["RegisterUnit"].Rows[0][registerName] = unit;

                    for (int i = 0; i < registerValues.Count; i++)
                    {
                        DataRow row = rowArray[i];
                        decimal value = registerValues[i];

                        row[registerName] = clsUtils.GetRegisterValue(value, unit, ClsRegister.EnumRegisterType.IsDecimal);
                    }

                    OnNewGraphData(registerName, rowArray.Select(r => (DateTime)r["Date"]).ToList(), registerValues);
                }
            }
            else
            {
                connectionLost = true;
            }
        }

        public override uint GetNumberOffEntries(uint firstLogIdToRead, uint lastLogIdToRead)
        {
            // Resetting here restarts row Ids at 1 for each new read. The count is last - first +
            // 1 because day indexes run upward, so 0 to 2 gives 3.
            _idCounter = 0;
            return lastLogIdToRead - firstLogIdToRead + 1;
        }

        public override void ReadSerialNo(DataSet loggerDataSet, out bool connectionLost)
        {
            // Both overrides pass the fixed address 63 instead of DestinationAddress.
            ReadSerialNo(63, loggerDataSet, out connectionLost);
        }

        public override void ReadCustomerNo(DataSet loggerDataSet, out bool connectionLost)
        {
            ReadCustomerNo(63, loggerDataSet, out connectionLost);
        }
    }
}
