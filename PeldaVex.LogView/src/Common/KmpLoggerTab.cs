/*
 * Reads a meter's diagnosis logger by combining register reads with direct EEPROM reads.
 * GetLoggerDates first checks the module type. It then calls MakeListOfDays, which reads the
 * newest and oldest record ids, the record period, the per-slot register layout and the newest
 * record's timestamp. From these it builds a list of LogIds with estimated timestamps.
 * ReadSetOfEntries is then called once per LogId and decodes one ring-buffer record into a DataSet
 * row and graph data. The layout fields filled by MakeListOfDays must be set before
 * ReadSetOfEntries runs, and AdvanceLogId counts down, so reading goes from newest to oldest.
 */
using Keystone.Utilities;
using Keystone.Utilities.Registers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Level B Logger (Diagnosis Logger)
    /// </summary>
    public class KmpLoggerTab : ClsTaskTab
    {
        /// <summary>
        /// Record id pointers and the ring-buffer start LogId, all filled by MakeListOfDays and
        /// used later to turn a LogId into an EEPROM address.
        /// </summary>
        private ushort _meterNewestRecordId;
        private ushort _meterOldestRecordId;
        private ushort _meterStartRecordLogId;
        /// <summary>
        /// Bytes per record: a 2-byte LogId plus 4 bytes per configured register slot. The starting
        /// value of 2 covers only the LogId until MakeListOfDays recalculates it.
        /// </summary>
        private int _meterRecordSize = 2;

        /// <summary>
        /// Parallel lists built by SetupRegisters: one entry per selected register that was matched
        /// to a meter slot (the name and id lists hold every selected register). Index i in each
        /// list describes the same register.
        /// </summary>
        private List<string> _listRegisterName;
        private List<uint> _listRegisterId;
        private List<byte> _listRegisterEepromOffset;
        private List<byte> _listRegisterUnits;
        private List<byte> _listRegisterSignExp;

        /// <summary>
        /// Parallel lists in meter slot order, holding each slot's register id, unit byte and
        /// sign/exponent byte as read from EEPROM.
        /// </summary>
        private List<uint> _meterRegistersIds = new List<uint>();
        private List<byte> _meterRegistersUnits = new List<byte>();
        private List<byte> _meterRegistersSignExp = new List<byte>();

        public KmpLoggerTab(int settingsId, bool useSerialNo, ISpecialRegisters specialRegisters, 
            List<uint> standardRegisterIds, string description, string fileExtension, ushort fixedDepth, 
            bool useOnlyDate, byte maxRecordsToRead, byte destinationAddress, string headline, bool showClearKmpButton, string moduleName) :
            base(settingsId, description, EnumLoggerType.KmpLogger, EnumLoggerName.KmpLogger, useSerialNo, 0, specialRegisters, 
                standardRegisterIds, fixedDepth, useOnlyDate, maxRecordsToRead, destinationAddress, headline, showClearKmpButton, moduleName, "", "")
        {
            // The user picks entries by date and time, matching the (LogId, timestamp) pairs that
            // GetLoggerDates returns.
            LoggerSelectionType = LoggerSelectionType.DateAndTime;
        }

        public override bool GetLoggerDates(ushort fixedDepth, out List<(string, object)> fixedLoggerDates, out List<uint> registerIds, out string errorMessage, out string stackTraceIfError)
        {
            registerIds = StandardRegisterIds;
            stackTraceIfError = "";
            // On success, the out lists come from MakeListOfDays. On failure, errorMessage holds a
            // localized reason.
            return TestModuleType(ModuleName, out fixedLoggerDates, out registerIds, out errorMessage);
        }
        private bool TestModuleType(string moduleType, out List<(string, object)> fixedLoggerDates, out List<uint> registerIds, out string strErrorMessage)
        {
            fixedLoggerDates = new List<(string, object)>();
            registerIds = new List<uint>();
            strErrorMessage = "";

            bool result = false;
            // "670B" and "670022" pass only when the module type read from the meter matches that
            // text. "internal" is accepted without asking the meter. Any other name leaves result
            // false and reports UnknownModule.
            switch (moduleType) 
            {
                case "670B":
                    result = GetCurrentTopModuleType() == moduleType;
                    break;
                case "670022":
                    result = GetCurrentBottomModuleType() == moduleType;
                    break;
                case "internal":
                    result = true;
                    break;
            }

            // The logger is read only after the module check passes, so a mismatch never touches
            // the EEPROM.
            if (result) 
            {
                result = MakeListOfDays(out fixedLoggerDates, out registerIds);
                if (!result)
                {
                    strErrorMessage = Metertool.Localization.Resources.UnableToReadData;
                }
            }
            else 
            {
                strErrorMessage = Metertool.Localization.Resources.UnknownModule;
            }

            return result;
        }

        /// <summary>
        /// Returns "670B" only when register 157, read from address 63, equals 67110000. A failed
        /// read, or an exception, which is swallowed, gives an empty string and so fails the match.
        /// </summary>
        private string GetCurrentTopModuleType() 
        {
            string moduleType = "";

            try
            {
                List<ushort> registerIds = new List<ushort>() { 157 };
                List<decimal> regValues;
                if (_loggerInteraction.GetData(63, registerIds, out regValues, out _, out _)) 
                {
                    if (regValues[0] == 67110000) 
                    {
                        moduleType = "670B";
                    }
                }
            }
            catch { }
            return moduleType;
        }
        /// <summary>
        /// Returns "670022" only when GetType reports meterCase 22 together with top module 10.
        /// Otherwise, or on any exception, it returns an empty string.
        /// </summary>
        private string GetCurrentBottomModuleType()
        {
            string moduleType = "";

            try
            {
                if (_loggerInteraction.GetType(DestinationAddress, out byte meterCase, out byte meterTopModule, out byte meterCommModule, out byte meterFunctionModule, 
                    out string errorMessage, out _))
                {
                    if (meterCase == 22 && meterTopModule == 10)
                    {
                        moduleType = "670022";
                    }
                }
            }
            catch { }
            return moduleType;
        }

        /// <summary>
        /// Builds the LogId/timestamp list in several steps, each running only if all earlier steps
        /// succeeded (status). An exception anywhere, including a division by a record period of
        /// zero, is caught and returns false.
        /// </summary>
        private bool MakeListOfDays(out List<(string, object)> fixedLoggerDates, out List<uint> registerIds)
        {
            fixedLoggerDates = new List<(string, object)>();
            registerIds = new List<uint>();
            try
            {
                ushort meterRecordPeriod = 0;
                // The meter layout lists are recreated on every call, so repeated calls don't
                // append to a previous meter's layout.
                _meterRegistersIds = new List<uint>();
                _meterRegistersUnits = new List<byte>();
                _meterRegistersSignExp = new List<byte>();
                DateTime lastDate = new DateTime(2000, 1, 1);

                //Reads newest record id, oldest record id and record frequency
                List<ushort> regIds = new List<ushort> { 0x1030, 0x1031, 199 };
                List<decimal> regValues;
                string errorMessage;
                bool status = _loggerInteraction.GetData(DestinationAddress, regIds, out regValues, out _, out errorMessage);

                if (status)
                {
                    // An empty reply counts as a failure. A reply with fewer than three values
                    // throws on indexing and ends in the catch below.
                    if (regValues.Count == 0)
                    {
                        status = false;
                        errorMessage = Metertool.Localization.Resources.UnableToReadData;
                    }
                    else
                    {
                        _meterNewestRecordId = Convert.ToUInt16(regValues[0]);
                        _meterOldestRecordId = Convert.ToUInt16(regValues[1]);
                        meterRecordPeriod = Convert.ToUInt16(regValues[2]);
                    }
                }
                else
                {
                    errorMessage = Metertool.Localization.Resources.UnableToReadData;
                }

                //Read of the IDs for the registers        
                List<byte> returnedEeprom = new List<byte>();
                if (status)
                {
                    // Reads 20 * 8 = 160 bytes, which is 40 slots of 4 bytes each.
                    uint address = 0x100;
                    byte readLength = 20 * 8;
                    status = _loggerInteraction.ReadEepromExtended(DestinationAddress, address, readLength, out returnedEeprom, out errorMessage, out _);
                }
                if (status)
                {
                    for (int i = 0; i < returnedEeprom.Count / 4; i++)
                    {
                        // A slot whose first byte is zero is skipped, so only slots in use add
                        // register ids.
                        if (returnedEeprom[i * 4] != 0)
                        {
                            // The id is stored little-endian in the slot's last two bytes. For
                            // example, bytes 2 and 3 of 0x34 and 0x12 give 0x1234.
                            _meterRegistersIds.Add(Convert.ToUInt16(returnedEeprom[i * 4 + 3] * 256 + returnedEeprom[i * 4 + 2]));
                        }
                    }

                    // With, say, 4 slots in use, each record is 2 + 4 * 4 = 18 bytes.
                    _meterRecordSize = 2 + _meterRegistersIds.Count * 4;
                    // The caller's registerIds is the same list object as _meterRegistersIds, not
                    // a copy.
                    registerIds = _meterRegistersIds;
                }

                //Read Register Unit and Sign/Exp
                if (status)
                {
                    uint address = 0x1B4;
                    // Reads two bytes per used slot: a unit byte and then a sign/exponent byte, in
                    // the same slot order as the ids.
                    byte readLength = (byte)(_meterRegistersIds.Count * 2);
                    status = _loggerInteraction.ReadEepromExtended(DestinationAddress, address, readLength, out returnedEeprom, out errorMessage, out _);
                }
                if (status)
                {
                    for (int i = 0; i < _meterRegistersIds.Count; i++)
                    {
                        _meterRegistersUnits.Add(returnedEeprom[i * 2]);
                        _meterRegistersSignExp.Add(returnedEeprom[i * 2 + 1]);
                    }
                }

                //Read Start Address and latest entry               
                if (status)
                {
                    uint address = 0x20E;  //First is start LogId repreated in the later logger entries
                    byte readLength = 2;
                    status = _loggerInteraction.ReadEepromExtended(DestinationAddress, address, readLength, out returnedEeprom, out errorMessage, out _);
                }
                if (status)
                {
                    // The start LogId is little-endian. The record ring begins at 526 (equal to
                    // 0x20E), so the first record starts with this same LogId.
                    _meterStartRecordLogId = Convert.ToUInt16(returnedEeprom[1] * 256 + returnedEeprom[0]);
                    // Adding 65536 before the modulo keeps the offset non-negative across a 16-bit
                    // wrap. For example, start 100, newest 105 and record size 18 give 526 + 5 *
                    // 18 = 616.
                    uint address = (uint)(526 + ((_meterNewestRecordId + 65536 - _meterStartRecordLogId) % 65536) * _meterRecordSize);
                    byte readLength = 10;
                    status = _loggerInteraction.ReadEepromExtended(DestinationAddress, address, readLength, out returnedEeprom, out errorMessage, out _);
                }
                if (status)
                {
                    // Reversing all 10 bytes puts the date bytes (record offsets 6..9) first and
                    // the time bytes (2..5) next. Each value is reversed, so on a little-endian
                    // host BitConverter reads them as big-endian.
                    returnedEeprom.Reverse();
                    uint date = BitConverter.ToUInt32(returnedEeprom.GetRange(0, 4).ToArray(), 0);
                    uint time = BitConverter.ToUInt32(returnedEeprom.GetRange(4, 4).ToArray(), 0);
                    // Date and time are decimal-digit numbers, YYMMDD and HHMMSS, padded to six
                    // digits. For example, time 93005 becomes "093005", which is 09:30:05.
                    lastDate = GetDateTime(date.ToString().PadLeft(6, '0'), time.ToString().PadLeft(6, '0'));
                }

                //Calculates number of days to list
                if (status)
                {
                    // When oldest is greater than newest, the 16-bit LogId has wrapped, so newest
                    // is lifted by 0x10000. For example, oldest 65530 and newest 3 give logIdNow
                    // 65539, which is 10 entries.
                    int logIdNow = _meterNewestRecordId;
                    if (_meterOldestRecordId > _meterNewestRecordId)
                    {
                        logIdNow += 0x10000;
                    }

                    // For a record size of 18 this is 130546 / 18 = 7252 entries (integer
                    // division).
                    int maxEntries = (130546 / _meterRecordSize);

                    int maxDaysOnMeter = 1 + 60 / meterRecordPeriod; //Set so that oldest entries aren't read, just to be sure that exact midnight entry isn't read when month and year is shifted midway in a delimited delivery
                    // The safety margin applies only when the stored entry count comes within the
                    // margin of maxEntries. Otherwise every entry down to the oldest is listed.
                    if ((logIdNow - _meterOldestRecordId + 1) <= (maxEntries - maxDaysOnMeter))
                    {
                        maxDaysOnMeter = 0;
                    }

                    bool loggerIsEmpty = false;
                    // Newest and oldest both at zero is ambiguous (an empty logger or a single
                    // record), so the meter is asked directly.
                    if (_meterNewestRecordId == 0 && _meterOldestRecordId == 0)
                    {
                        loggerIsEmpty = IsLoggerEmpty();
                    }
                    if (!loggerIsEmpty)
                    {
                        int count = 0;
                        // LogIds above 65535 can appear here after a wrap. ReadSetOfEntries
                        // reduces them modulo 65536.
                        for (int logIdCount = logIdNow; logIdCount >= _meterOldestRecordId + maxDaysOnMeter; logIdCount--)
                        {
                            // Only the newest timestamp is read. Older ones are estimated by
                            // stepping back one record period in minutes per entry. For example,
                            // with a period of 60, the third entry is 120 minutes before lastDate.
                            fixedLoggerDates.Add((logIdCount.ToString(), lastDate.AddMinutes(-meterRecordPeriod * count)));
                            count++;
                        }
                    }
                }

                return status;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the meter for one log entry of register 1003 starting at record id 0. The logger
        /// counts as empty when the call fails or the returned newFxn has its lowest bit set.
        /// </summary>
        private bool IsLoggerEmpty()
        {
            //Check if all logger entries are empty (all equal to zero)
            List<List<KmpRegister>> listOfLoggerEntries = new List<List<KmpRegister>>();
            var registerIds = new ushort[] { 1003, 0 };
            byte newFxn = 0;
            ushort recordId = 0;
            ushort recordsToRead = 0;
            bool result = _loggerInteraction.GetLogFromRecordIdTowardsPresent(DestinationAddress, 1, registerIds, 1, 0, ref recordId, ref recordsToRead, 
                ref newFxn, ref listOfLoggerEntries, out string errorMessage);
            // Sets StayOpen on the shared interaction object after this read.
            _loggerInteraction.StayOpen = true;
            if (newFxn % 2 == 1 || !result)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convert date and time strings to DateTime 
        /// </summary>
        private DateTime GetDateTime(string strDate, string strTime)
        {
            // Only the first two digits are used for the year, counted from 2000.
            int year = 2000 + Convert.ToInt32(strDate.Substring(0, 2));
            int month = Convert.ToInt32(strDate.Substring(2, 2));
            int day = Convert.ToInt32(strDate.Substring(4, 2));

            int hour = Convert.ToInt32(strTime.Substring(0, 2));
            int min = Convert.ToInt32(strTime.Substring(2, 2));
            int sec = Convert.ToInt32(strTime.Substring(4, 2));

            // A month or day of 0 is raised to 1 so a partly zero date still builds.
            if (month == 0)
            {
                month = 1;
            }

            if (day == 0)
            {
                day = 1;
            }

            // Any other invalid combination, such as hour 25 or day 31 in a 30-day month, makes
            // the constructor throw, and the fallback of 2000-01-01 00:00:00 is returned.
            DateTime time = new DateTime(2000, 1, 1, 0, 0, 0);
            try
            {
                time = new DateTime(year, month, day, hour, min, sec);
            }
            catch { }

            return time;
        }

        /// <summary>
        /// Depends on _meterRegistersIds and the other meter lists already filled by
        /// MakeListOfDays. Without them no offsets are found.
        /// </summary>
        private void SetupRegisters(List<RegisterSelection> availableRegisters)
        {
            //Collecting the right Eeprom addresses that is to be read for each register
            _listRegisterName = new List<string>();
            _listRegisterId = new List<uint>();
            _listRegisterEepromOffset = new List<byte>();
            _listRegisterUnits = new List<byte>();
            _listRegisterSignExp = new List<byte>();

            foreach (var registerSelection in availableRegisters)
            {
                if (registerSelection.Selected)
                {
                    // Only the last five decimal digits of the id are compared with the meter's
                    // slot ids. For example, 123456 becomes 23456.
                    _listRegisterId.Add(registerSelection.Register.RegisterId % 100000);
                    _listRegisterName.Add(registerSelection.Register.Name);
                }
            }

            foreach (var registerId in _listRegisterId)
            {
                for (int i = 0; i < _meterRegistersIds.Count; i++)
                {
                    if (_meterRegistersIds[i] == registerId)
                    {
                        // The offset skips the 2-byte LogId and then 4 bytes per slot. Slot 3, for
                        // example, starts at byte 14 of the record.
                        _listRegisterEepromOffset.Add((byte)(2 + i * 4));
                        _listRegisterUnits.Add(_meterRegistersUnits[i]);
                        _listRegisterSignExp.Add(_meterRegistersSignExp[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Reads exactly one record, the one for firstLogIdToRead, and appends one row.
        /// connectionLost is set when the EEPROM read fails or the record holds a different LogId.
        /// </summary>
        public override void ReadSetOfEntries(DataSet loggerDataSet, List<RegisterSelection> availableRegisters, uint firstLogIdToRead, uint lastLogIdToRead, out uint lastFoundLogId, out bool readingFinished,
            bool dataFoundInPreviousRead, out bool connectionLost, out uint progress)
        {
            readingFinished = false;
            progress = 0;
            connectionLost = false;
            lastFoundLogId = firstLogIdToRead;

            // The selection is mapped to EEPROM offsets once, on the first call, and then reused
            // by later calls.
            if (!dataFoundInPreviousRead)   //First run
            {
                SetupRegisters(availableRegisters);
            }

            // Undoes the 0x10000 lift that MakeListOfDays applies after a LogId wrap. For example,
            // 65539 becomes 3.
            firstLogIdToRead %= 65536;
            uint eepromAddress = GetRecordStartAddress(firstLogIdToRead);

            // The read stops after the last selected register, not at the end of the whole record.
            byte readLength = GetNumberOfBytes();

            if (_loggerInteraction.ReadEepromExtended(DestinationAddress, eepromAddress, readLength, out List<byte> returnEepromEntries, out _, out _))
            {
                // The LogId is read in host byte order from the raw bytes, while the 4-byte values
                // below are read as big-endian through ArrayToInt.
                ushort logId = BitConverter.ToUInt16(returnEepromEntries.GetRange(0, 2).ToArray(), 0);
                uint time = ArrayToInt(returnEepromEntries, 2);
                uint date = ArrayToInt(returnEepromEntries, 6);
                DateTime timestamp = GetDateTime(date.ToString().PadLeft(6, '0'), time.ToString().PadLeft(6, '0'));

                DataRow row = loggerDataSet.Tables["Register"].NewRow();
                row["Id"] = logId;
                row["Date"] = timestamp;

                for (int i = 0; i < _listRegisterEepromOffset.Count; i++)
                {
                    uint rawRegValue = ArrayToInt(returnEepromEntries, _listRegisterEepromOffset[i]);
                    decimal regValue = IntAndSignToDecimal(rawRegValue, _listRegisterSignExp[i]);

                    row[_listRegisterName[i]] = regValue;
                    // Units are written into the single row of the RegisterUnit table, overwriting
                    // the same cells on every record.
                    loggerDataSet.Tables["RegisterUnit"].Rows[0][_listRegisterName[i]] = _listRegisterUnits[i];

                    OnNewGraphData(_listRegisterName[i], new List<DateTime>() { timestamp }, new List<decimal>() { regValue });

                    OnProgessed(1);
                }

                loggerDataSet.Tables["Register"].Rows.Add(row);

                // The row is already added when this check runs, so a mismatched record is kept in
                // the table.
                if (logId != firstLogIdToRead)
                {
                    connectionLost = true;
                    return;
                }
            }
            else
            {
                connectionLost = true;
            }
        }

        /// <summary>
        /// With offsets 2, 6 and 10 selected the result is 15. With nothing selected it is 10.
        /// </summary>
        public byte GetNumberOfBytes()
        {
            int lastOffset = 0;
            foreach (byte offset in _listRegisterEepromOffset)
            {
                if (offset > lastOffset)
                {
                    lastOffset = offset;
                }
            }
            // The read length covers up to the end of the last selected 4-byte value, plus one
            // byte, and never less than the 10 bytes holding the LogId, time and date.
            lastOffset = Math.Max(lastOffset + 5, 10);

            return (byte)lastOffset;
        }

        /// <summary>
        /// Maps a LogId to its byte address in the ring that starts at 526. maxEntries slots are
        /// used before the position wraps.
        /// </summary>
        uint GetRecordStartAddress(uint recordId)
        {
            int maxEntries = (130546 / _meterRecordSize);
            // Difference from the start LogId. The branches below read it as the nearest value
            // modulo 65536 and fold it into 0..maxEntries.
            int shiftedRecordId = (int)recordId - _meterStartRecordLogId;
            if (shiftedRecordId >= 0)
            {
                // A large positive gap means the LogId is behind the start across the 16-bit wrap.
                // For example, start 5 and record 65530 with maxEntries 7252 give 65525 + 7252 -
                // 65536 = 7241.
                if (shiftedRecordId > 32768)
                {
                    shiftedRecordId = shiftedRecordId + maxEntries - 65536;
                }
            }
            else
            {
                // A large negative gap means the LogId wrapped past 65535 after the start. For
                // example, start 65530 and record 3 give -65527 + 65536 = 9.
                if (shiftedRecordId < -32768)
                {
                    shiftedRecordId = shiftedRecordId + 65536;
                }
                else
                {
                    // A small negative gap means the record was written before the ring wrapped.
                    // For example, start 100 and record 90 give -10 + 7252 = 7242.
                    shiftedRecordId = shiftedRecordId + maxEntries;
                }
            }

            // With start 100 and record size 18, record 105 gives 5 * 18 + 526 = 616, the same
            // address MakeListOfDays computes for the newest record.
            return (uint)(shiftedRecordId * _meterRecordSize + 526);
        }

        /// <summary>
        /// Reads a 4-byte value stored most significant byte first. Bytes 00 01 86 A0 give 100000
        /// on a little-endian host. Fewer than 4 bytes from index makes GetRange throw.
        /// </summary>
        public uint ArrayToInt(List<byte> eepromEntries, int index)
        {
            List<byte> bytes = eepromEntries.GetRange(index, 4);
            bytes.Reverse();

            return BitConverter.ToUInt32(bytes.ToArray(), 0);
        }

        /// <summary>
        /// The low 6 bits of signExp hold the decimal exponent, bit 6 makes the exponent negative,
        /// and bit 7 makes the value negative.
        /// </summary>
        public decimal IntAndSignToDecimal(uint rawValue, byte signExp)
        {

            int exponent = (signExp & 0b0011_1111);
            BitArray bits = new BitArray(new byte[] { signExp });

            // For example, signExp 0x42 (bit 6 set, exponent 2) turns 12345 into 123.45, and 0xC1
            // turns 12345 into -1234.5. The factor is computed in double before the conversion to
            // decimal.
            return ((decimal)rawValue) * ((decimal)(Math.Pow(-1, Convert.ToInt16(bits.Get(7))) * Math.Pow(10, Math.Pow(-1, Convert.ToInt16(bits.Get(6))) * exponent)));
        }

        /// <summary>
        /// LogIds count down from first to last, so first 65539 and last 65530 give 10 entries.
        /// </summary>
        public override uint GetNumberOffEntries(uint firstLogIdToRead, uint lastLogIdToRead)
        {
            return firstLogIdToRead - lastLogIdToRead + 1;
        }

        public override void GetFirstAndLastId(uint offsetLow, uint offsetHigh, out uint firstLogIdToRead, out uint lastLogIdToRead)
        {
            firstLogIdToRead = offsetLow;
            lastLogIdToRead = offsetHigh;
        }

        /// <summary>
        /// Stepping down matches the newest-to-oldest order that MakeListOfDays builds.
        /// </summary>
        public override uint AdvanceLogId(uint logId)
        {
            return logId - 1;
        }

        /// <summary>
        /// Uses the fixed address 63, the same one used by the top-module check, not
        /// DestinationAddress.
        /// </summary>
        public override void ReadSerialNo(DataSet loggerDataSet, out bool connectionLost)
        {
            ReadSerialNo(63, loggerDataSet, out connectionLost);
        }

        public override void ReadCustomerNo(DataSet loggerDataSet, out bool connectionLost)
        {
            ReadCustomerNo(63, loggerDataSet, out connectionLost);
        }
    }
}
