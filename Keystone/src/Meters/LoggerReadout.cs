/*
 * Reads logged and historical data from a meter over a KMP connection and turns the replies into
 * KmpRegister records, decimals, DateTime values or answer strings. The constructors build six
 * command helpers over the base class's _kmpCommunication. Each device access opens the port, runs
 * its command and closes the port again, so no connection stays open between calls. The historical
 * readers are layered: a low-level overload parses the reply bytes into records, a second converts
 * those records to decimals or dates, and a bool overload catches any exception and returns its
 * message. The logging, pressure and histogram methods report failure through a bool result and
 * error strings instead.
 */
using Keystone.Ports;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Keystone.Meters
{
    public class LoggerReadout : KeystoneBaseModule
    {
        #region Commands
        /// <summary>
        /// All six helpers share the one _kmpCommunication from the base class. Both constructors
        /// build the full set, so none of these fields is null after construction, and each read
        /// below uses the helper whose command it needs.
        /// </summary>
        protected HeatKmpCommands _heatKmpCommands;
        protected CompressedLoggerReadoutKmpCommands _logCommands;
        protected JsonToKmpCommands _jsonToKmpCommands;
        protected FileDownloadKmpCommands _fileDownloadKmpCommands;
        protected PressureMeterCommands _pressureMeterCommands;
        protected LoggerCommands _loggerCommands;
        #endregion

        #region Constructors
        /// <summary>
        /// Forwards the port name, baud rate, retry count, timeout, serial implementation, stop
        /// bits and optional log factory to the base class. The helpers are built only after the
        /// base constructor has run, so they wrap whatever _kmpCommunication it set up.
        /// </summary>
        public LoggerReadout(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.One, Func<Type, ILog> type = null)
            : base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
            _heatKmpCommands = new HeatKmpCommands(_kmpCommunication);
            _logCommands = new CompressedLoggerReadoutKmpCommands(_kmpCommunication);
            _jsonToKmpCommands = new JsonToKmpCommands(_kmpCommunication);
            _fileDownloadKmpCommands = new FileDownloadKmpCommands(_kmpCommunication);
            _pressureMeterCommands = new PressureMeterCommands(_kmpCommunication);
            _loggerCommands = new LoggerCommands(_kmpCommunication);
        }

        /// <summary>
        /// Internal entry point that takes an ICommunication instead of port settings. After the
        /// base constructor receives icom, the same helpers are built over _kmpCommunication as in
        /// the public constructor.
        /// </summary>
        internal LoggerReadout(ICommunication icom)
            : base(icom)
        {
            _heatKmpCommands = new HeatKmpCommands(_kmpCommunication);
            _logCommands = new CompressedLoggerReadoutKmpCommands(_kmpCommunication);
            _jsonToKmpCommands = new JsonToKmpCommands(_kmpCommunication);
            _fileDownloadKmpCommands = new FileDownloadKmpCommands(_kmpCommunication);
            _pressureMeterCommands = new PressureMeterCommands(_kmpCommunication);
            _loggerCommands = new LoggerCommands(_kmpCommunication);
        }
        #endregion

        /// <summary>
        /// Gets historical data records from the active log.
        /// </summary>
        /// <param name="logId">The log identifier.</param>
        /// <param name="fromRecord">From record.</param>
        /// <param name="numberOfRecords">The number of records.</param>
        /// <param name="values">The values.</param>
        public void GetHistoricalData(Byte logId, UInt16 registerId, UInt16 fromRecord, Byte numberOfRecords, out List<KmpRegister> values)
        {
            // The list is created before any device access, so the command has a list to fill and
            // the caller never receives null from this overload.
            values = new List<KmpRegister>();

            Open();
            // The single registerId is wrapped in a one-element list, and values is handed to the
            // helper to fill with the records it reads.
            Status Status = _heatKmpCommands.GetHistRegisters(logId, fromRecord, numberOfRecords, 1, new List<UInt16>() { registerId }, values);
            // The port is closed before HandleStatus runs, so the status is judged after the
            // connection has been released.
            InternalClose();

            HandleStatus("GetHistRegisters", Status);
        }

        /// <summary>
        /// Gets historical data records from the active log.
        /// </summary>
        /// <param name="logId">The log identifier.</param>
        /// <param name="fromRecord">From record.</param>
        /// <param name="numberOfRecords">The number of records.</param>
        /// <param name="values">The values.</param>
        public void GetHistoricalData(Byte logId, UInt16 registerId, UInt16 fromRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId)
        {
            // Both outs default to zero and stay zero when no record comes back.
            unitId = 0;
            numberOfDecimals = 0;

            List<KmpRegister> _values;

            GetHistoricalData(logId, registerId, fromRecord, numberOfRecords, out _values);
            if (_values.Count > 0)
            {
                unitId = _values.First().Unit;
                // Unit and decimal count are taken from the first record only. The mask keeps the
                // low six bits of SignExponent, so 0x43 gives 3 decimals. Each record is then
                // converted on its own by KmpRegisterConversion.
                numberOfDecimals = (Byte)(_values.First().SignExponent & 0x3f);
                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(_value));
                }
            }
        }

        /// <summary>
        /// Gets historical data records from the active log with error handling.
        /// </summary>
        /// <param name="logId">The log identifier.</param>
        /// <param name="fromRecord">From record.</param>
        /// <param name="numberOfRecords">The number of records.</param>
        /// <param name="values">The values.</param>
        public bool GetHistoricalData(Byte logId, UInt16 registerId, UInt16 fromRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId, out String errorMessage)
        {
            // The outs are preset so they hold zero, and errorMessage holds null, on the exception
            // path as well.
            unitId = 0;
            numberOfDecimals = 0;
            errorMessage = null;

            try
            {
                GetHistoricalData(logId, registerId, fromRecord, numberOfRecords, values, out numberOfDecimals, out unitId);
            }

            catch (Exception e)
            {
                // Any exception from the port, the command or the conversion becomes its message
                // and a false result. values may already hold some converted entries when this
                // happens, because conversion appends record by record.
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets historical info data.
        /// </summary>
        /// <param name="registerId">The register identifier.</param>
        /// <param name="startRecord">From record.</param>
        /// <param name="values">The values.</param>
        public void GetHistInfoData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, out List<KmpRegister> values)
        {
            // values stays null unless the meter acknowledges the request.
            values = null;
            List<Byte> _recieveData = new List<Byte>();

            Open();
            // The raw reply lands in _recieveData. Its layout is two bytes of register id, then
            // bytes 2, 3 and 4, which are passed to every KmpRegister, then the records from index
            // 5.
            Status _status = _heatKmpCommands.GetHistInfoData(registerId, startRecord, numberOfRecords, _recieveData);
            InternalClose();

            HandleStatus("GetHistInfoData", _status);
            if (_status == Status.Ack)
            {
                // The id in the reply must match the requested one; a reply for another register
                // throws instead of being parsed.
                if (registerId != _recieveData.ToUShort(0, true))
                    throw new KeystoneException("Responce does not contain the right register Id");

                List<KmpRegister> _values = new List<KmpRegister>();
                // Byte 3 is both the size of each record and the loop step. With byte 3 equal to 4
                // and 17 bytes received, i takes 5, 9 and 13, which gives three 4-byte records.
                // Every record reuses the header id and bytes 2 to 4.
                for (Int32 i = 5; i < _recieveData.Count; i += _recieveData[3])
                    _values.Add(new KmpRegister(_recieveData.ToUShort(0, true), _recieveData[2], _recieveData[3], _recieveData[4], _recieveData.GetRange(i, _recieveData[3]), true));
                values = _values;
            }
        }

        /// <summary>
        /// Gets historical info data.
        /// </summary>
        /// <param name="registerId">The register identifier.</param>
        /// <param name="startRecord">From record.</param>
        /// <param name="values">The values.</param>
        public void GetHistInfoData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte unitId)
        {
            unitId = 0;

            List<KmpRegister> _values;

            // Unlike the day, month, year and log decimal readers, this one returns only the unit
            // and no decimal count.
            GetHistInfoData(registerId, startRecord, numberOfRecords, out _values);
            if (_values.Count > 0)
            {
                unitId = _values.First().Unit;

                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(_value));
                }
            }
        }
        /// <summary>
        /// Gets historical info data with error handling.
        /// </summary>
        /// <param name="registerId">The register identifier.</param>
        /// <param name="startRecord">From record.</param>
        /// <param name="values">The values.</param>
        public bool GetHistInfoData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte unitId, out String errorMessage)
        {
            unitId = 0;
            errorMessage = null;

            try
            {
                GetHistInfoData(registerId, startRecord, numberOfRecords, values, out unitId);
            }

            catch (Exception e)
            {
                // Exceptions here include the KeystoneException thrown when the reply carries the
                // wrong register id, so that text reaches the caller.
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets historical hour data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistHourData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, out List<KmpRegister> values)
        {
            values = null;
            List<Byte> _recieveData = new List<Byte>();

            Open();
            // Uses the same reply layout and id check as the info reader, but sends the request to
            // the hour-data command.
            Status _status = _heatKmpCommands.GetHistHourData(registerId, startRecord, numberOfRecords, _recieveData);
            InternalClose();

            HandleStatus("GetHistHourData", _status);
            if (_status == Status.Ack)
            {
                if (registerId != _recieveData.ToUShort(0, true))
                    throw new KeystoneException("Responce does not contain the right register Id");

                List<KmpRegister> _values = new List<KmpRegister>();
                for (Int32 i = 5; i < _recieveData.Count; i += _recieveData[3])
                    _values.Add(new KmpRegister(_recieveData.ToUShort(0, true), _recieveData[2], _recieveData[3], _recieveData[4], _recieveData.GetRange(i, _recieveData[3]), true));
                values = _values;
            }
        }
        /// <summary>
        /// Gets historical hour data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistHourData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte unitId)
        {
            unitId = 0;

            List<KmpRegister> _values;

            // The hour records are converted exactly as the info records, and again no decimal
            // count is returned.
            GetHistHourData(registerId, startRecord, numberOfRecords, out _values);
            if (_values.Count > 0)
            {
                unitId = _values.First().Unit;

                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(_value));
                }
            }
        }
        /// <summary>
        /// Gets historical hour data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public bool GetHistHourData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte unitId, out String errorMessage)
        {
            unitId = 0;
            errorMessage = null;

            try
            {
                GetHistHourData(registerId, startRecord, numberOfRecords, values, out unitId);
            }

            catch (Exception e)
            {
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets historical hour data.
        /// </summary>
        /// <param name="timestamp1">From timeStamp.</param>
        /// <param name="timestamp2">To timeStamp.</param>
        /// <param name="values">The values.</param>
        public void GetHistHourData(UInt16 registerId, UInt16 timestamp1, UInt16 timestamp2, out List<KmpRegister> values, out bool ack)
        {
            ack = false;
            values = null;
            List<Byte> _recieveData = new List<Byte>();

            Open();
            // Here the two UInt16 arguments are sent as a timestamp range. The helper overload is
            // chosen by the third argument's type: UInt16 here, and Byte in the record-based
            // reader above.
            Status _status = _heatKmpCommands.GetHistHourData(registerId, timestamp1, timestamp2, _recieveData);
            InternalClose();

            HandleStatus("GetHistHourData", _status);
            if (_status == Status.Ack)
            {
                // In this reply byte 5 is a flag, and only 0xff counts as acknowledged. With any
                // other value, ack is false and values stays null, and no exception is raised.
                ack = _recieveData[5] == 0xff;
                if (ack)
                {
                    if (registerId != _recieveData.ToUShort(0, true))
                        throw new KeystoneException("Responce does not contain the right register Id");

                    List<KmpRegister> _values = new List<KmpRegister>();
                    // Records are stepped by byte 3 as before, but they start at index 6 because
                    // of the flag byte. With a record size of 2 and 12 bytes received, i takes 6,
                    // 8 and 10.
                    for (Int32 i = 6; i < _recieveData.Count; i += _recieveData[3])
                        _values.Add(new KmpRegister(_recieveData.ToUShort(0, true), _recieveData[2], _recieveData[3], _recieveData[4], _recieveData.GetRange(i, _recieveData[3]), true));
                    values = _values;
                }
            }
        }
        /// <summary>
        /// Converts each record from the timestamp read with
        /// KmpRegisterConversion.ConvertToDateTime. The null check covers the unacknowledged case,
        /// where nothing is added and ack comes back false.
        /// </summary>
        public void GetHistHourData(UInt16 registerId, UInt16 timestamp1, UInt16 timestamp2, List<DateTime> values, out bool ack)
        {
            List<KmpRegister> _values;

            GetHistHourData(registerId, timestamp1, timestamp2, out _values, out ack);
            if (_values != null && _values.Count > 0)
            {
                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDateTime(_value));
                }
            }
        }
        /// <summary>
        /// An unacknowledged reply still returns true from this wrapper, so callers must check ack
        /// as well as the result. ack is preset to false in case the read throws before setting it.
        /// </summary>
        public bool GetHistHourData(UInt16 registerId, UInt16 timestamp1, UInt16 timestamp2, List<DateTime> values, out bool ack, out String errorMessage)
        {
            ack = false;
            errorMessage = null;

            try
            {
                GetHistHourData(registerId, timestamp1, timestamp2, values, out ack);
            }

            catch (Exception e)
            {
                errorMessage = e.Message;

                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds hour timestamps from two reads of the same range, one for register 186 and one
        /// for register 187, and pairs them record by record. Each read must be acknowledged and
        /// must return the register that was asked for; otherwise a KeystoneException is thrown.
        /// </summary>
        public void GetHistHourData(UInt16 timestamp1, UInt16 timestamp2, List<DateTime> values)
        {
            List<KmpRegister> _valuesYear;
            Boolean _ack;
            
            // The records of the first read supply the year offset in RegisterValue[0] and the
            // month in RegisterValue[1].
            GetHistHourData(186, timestamp1, timestamp2, out _valuesYear, out _ack);
            if (!_ack)
                throw new KeystoneException("Meter did nok acknowlede request");
            if (_valuesYear.Count > 0 && _valuesYear.First().RegisterId != 186)
                throw new KeystoneException("Meter sent the wrong register back");

            List<KmpRegister> _valuesHourMinute;
            // The records of the second read supply the day in RegisterValue[0] and the hour in
            // RegisterValue[1].
            GetHistHourData(187, timestamp1, timestamp2, out _valuesHourMinute, out _ack);
            if (!_ack)
                throw new KeystoneException("Meter did nok acknowlede request");
            if (_valuesHourMinute.Count > 0 && _valuesHourMinute.First().RegisterId != 187)
                throw new KeystoneException("Meter sent the wrong register back");

            // Pairs are built only when both reads return the same nonzero number of records. On a
            // count mismatch nothing is added and no error is raised.
            if (_valuesYear.Count > 0 && _valuesYear.Count == _valuesHourMinute.Count)
            {
                // Example: first-read bytes 5 and 11 with second-read bytes 20 and 7 give year
                // 2000 + 5, month 11, day 20, hour 7. Minutes and seconds are always zero. A byte
                // that is out of range for the DateTime constructor makes it throw.
                values.AddRange(_valuesYear.Zip<KmpRegister, KmpRegister, DateTime>(_valuesHourMinute, (register1, register2) => { return new DateTime(2000 + register1.RegisterValue[0], register1.RegisterValue[1], register2.RegisterValue[0], register2.RegisterValue[1], 0, 0); }));
            }
        }
        public bool GetHistHourData(UInt16 timestamp1, UInt16 timestamp2, List<DateTime> values, out String errorMessage)
        {
            // Exceptions include the KeystoneExceptions for an unacknowledged reply or a
            // mismatched register, so their text is returned here.
            errorMessage = null;

            try
            {
                GetHistHourData(timestamp1, timestamp2, values);
            }

            catch (Exception e)
            {
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets historical day data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistDayData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, out List<KmpRegister> values)
        {
            values = null;
            List<Byte> _recieveData = new List<Byte>();

            Open();
            // Uses the same reply layout and checks as the info reader, with the request sent to
            // the day-data command.
            Status _status = _heatKmpCommands.GetHistDayData(registerId, startRecord, numberOfRecords, _recieveData);
            InternalClose();

            HandleStatus("GetHistDayData", _status);
            if (_status == Status.Ack)
            {
                if (registerId != _recieveData.ToUShort(0, true))
                    throw new KeystoneException("Responce does not contain the right register Id");

                List<KmpRegister> _values = new List<KmpRegister>();
                for (Int32 i = 5; i < _recieveData.Count; i += _recieveData[3])
                    _values.Add(new KmpRegister(_recieveData.ToUShort(0, true), _recieveData[2], _recieveData[3], _recieveData[4], _recieveData.GetRange(i, _recieveData[3]), true));
                values = _values;
            }
        }
        /// <summary>
        /// Gets historical day data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistDayData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId)
        {
            numberOfDecimals = 0;
            unitId = 0;

            List<KmpRegister> _values;

            GetHistDayData(registerId, startRecord, numberOfRecords, out _values);
            if (_values.Count > 0)
            {
                unitId = _values.First().Unit;
                // The decimal count is the low six bits of the first record's SignExponent; for
                // example, 0x02 gives 2 decimals.
                numberOfDecimals = (Byte)(_values.First().SignExponent & 0x3f);
                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(_value));
                }
            }
        }
        /// <summary>
        /// Gets historical day data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public bool GetHistDayData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId, out String errorMessage)
        {
            numberOfDecimals = 0;
            unitId = 0;
            errorMessage = null;

            try
            {
                GetHistDayData(registerId, startRecord, numberOfRecords, values, out numberOfDecimals, out unitId);
            }

            catch (Exception e)
            {
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets historical month data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistMonthData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, out List<KmpRegister> values)
        {
            values = null;
            List<Byte> _recieveData = new List<Byte>();

            Open();
            // Uses the same reply layout and checks as the other record readers, with the request
            // sent to the month-data command.
            Status _status = _heatKmpCommands.GetHistMonthData(registerId, startRecord, numberOfRecords, _recieveData);
            InternalClose();

            HandleStatus("GetHistDayData", _status);
            if (_status == Status.Ack)
            {
                if (registerId != _recieveData.ToUShort(0, true))
                    throw new KeystoneException("Responce does not contain the right register Id");

                List<KmpRegister> _values = new List<KmpRegister>();
                for (Int32 i = 5; i < _recieveData.Count; i += _recieveData[3])
                    _values.Add(new KmpRegister(_recieveData.ToUShort(0, true), _recieveData[2], _recieveData[3], _recieveData[4], _recieveData.GetRange(i, _recieveData[3]), true));
                values = _values;
            }
        }
        /// <summary>
        /// Gets historical month data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistMonthData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId)
        {
            numberOfDecimals = 0;
            unitId = 0;

            List<KmpRegister> _values;

            // The month records get the same unit and decimal handling as the day records.
            GetHistMonthData(registerId, startRecord, numberOfRecords, out _values);
            if (_values.Count > 0)
            {
                unitId = _values.First().Unit;
                numberOfDecimals = (Byte)(_values.First().SignExponent & 0x3f);
                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(_value));
                }
            }
        }
        /// <summary>
        /// Gets historical month data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public bool GetHistMonthData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId, out String errorMessage)
        {
            numberOfDecimals = 0;
            unitId = 0;
            errorMessage = null;

            try
            {
                GetHistMonthData(registerId, startRecord, numberOfRecords, values, out numberOfDecimals, out unitId);
            }

            catch (Exception e)
            {
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets historical year data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistYearData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, out List<KmpRegister> values)
        {
            values = null;
            List<Byte> _recieveData = new List<Byte>();

            Open();
            // Uses the same reply layout and checks as the other record readers, with the request
            // sent to the year-data command.
            Status _status = _heatKmpCommands.GetHistYearData(registerId, startRecord, numberOfRecords, _recieveData);
            InternalClose();

            HandleStatus("GetHistDayData", _status);
            if (_status == Status.Ack)
            {
                if (registerId != _recieveData.ToUShort(0, true))
                    throw new KeystoneException("Responce does not contain the right register Id");

                List<KmpRegister> _values = new List<KmpRegister>();
                for (Int32 i = 5; i < _recieveData.Count; i += _recieveData[3])
                    _values.Add(new KmpRegister(_recieveData.ToUShort(0, true), _recieveData[2], _recieveData[3], _recieveData[4], _recieveData.GetRange(i, _recieveData[3]), true));
                values = _values;
            }

        }
        /// <summary>
        /// Gets historical year data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public void GetHistYearData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId)
        {
            numberOfDecimals = 0;
            unitId = 0;

            List<KmpRegister> _values;

            GetHistYearData(registerId, startRecord, numberOfRecords, out _values);
            if (_values.Count > 0)
            {
                unitId = _values.First().Unit;
                // The same masking applies here: only the first record's SignExponent sets the
                // decimal count for the whole list.
                numberOfDecimals = (Byte)(_values.First().SignExponent & 0x3f);
                foreach (KmpRegister _value in _values)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(_value));
                }
            }
        }
        /// <summary>
        /// Gets historical year data.
        /// </summary>
        /// <param name="startRecord">From record.</param>
        /// <param name="numberOfRecords">The number of requested records.</param>
        /// <param name="values">The values.</param>
        public bool GetHistYearData(UInt16 registerId, UInt16 startRecord, Byte numberOfRecords, List<decimal> values, out byte numberOfDecimals, out byte unitId, out String errorMessage)
        {
            numberOfDecimals = 0;
            unitId = 0;
            errorMessage = null;

            try
            {
                GetHistYearData(registerId, startRecord, numberOfRecords, values, out numberOfDecimals, out unitId);
            }

            catch (Exception e)
            {
                errorMessage = e.Message;

                return false;
            }

            return true;
        }

        #region Logging
        /// <summary>
        /// Reads the log (low level).
        /// </summary>
        /// <param name="logId">The log identifier.</param>
        /// <param name="fromRecordId">From record.</param>
        /// <param name="logRegisters">The read registers.</param>
        public void GetLogFromRecordIdTowardsPresent(byte logId, ushort[] registers, byte noOfRecords, ushort fromRecordId, ref ushort lastRecordId, ref ushort newestRecordId, ref byte info, ref List<List<KmpRegister>> logRegisters)
        {
            Open();
            // The registers array is copied to a list, so a null array throws from ToList. The ref
            // arguments are passed straight through, so the caller's lastRecordId, newestRecordId,
            // info and logRegisters hold whatever the helper leaves in them.
            Status _status = _loggerCommands.GetLogIdPresent(logId, registers.ToList(), noOfRecords, fromRecordId, ref lastRecordId, ref newestRecordId, ref info, ref logRegisters);
            InternalClose();

            HandleStatus("GetLogFromRecordIdTowardsPresent", _status);
        }

        /// <summary>
        /// Reads the log (low level).
        /// </summary>
        /// <param name="logId">The log identifier.</param>
        /// <param name="fromRecordId">From record.</param>
        /// <param name="logRegisters">The read registers.</param>
        public bool GetLogFromRecordIdTowardsPresent(byte logId, ushort[] registers, byte noOfRecords, ushort fromRecordId, ref ushort lastRecordId, ref ushort newestRecordId, ref byte info, ref List<List<KmpRegister>> logRegisters, out String errorMessage)
        {
            // Unlike the historical wrappers, errorMessage starts as an empty string rather than
            // null.
            errorMessage = String.Empty;
            try
            {
                GetLogFromRecordIdTowardsPresent(logId, registers, noOfRecords, fromRecordId, ref lastRecordId, ref newestRecordId, ref info, ref logRegisters);
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the logger configuration for LoggerType through the compressed-log helper. Every
        /// out is preset, because the exception path returns before the helper assigns them and C#
        /// still requires all outs to be set. On success the helper's values replace the presets.
        /// </summary>
        public Boolean GetLogConfiguration(
            Byte LoggerType,
            out Byte dueDateFormat1,
            out UInt16 dueDate1,
            out Byte dueDateFormat2,
            out UInt16 dueDate2,
            out Byte maxIntervalRecordsFormat,
            out Byte maxIntervalRecords,
            out Byte intervalFormat,
            out Byte interval,
            out UInt16 depth,
            out List<UInt16> arrRegisterIds,
            out String errorMessage,
            out String StackTraceIfError)
        {
            dueDateFormat1 = 0;
            dueDate1 = 0;
            dueDateFormat2 = 0;
            dueDate2 = 0;
            maxIntervalRecordsFormat = 0;
            maxIntervalRecords = 0;
            intervalFormat = 0;
            interval = 0;
            depth = 0;
            arrRegisterIds = new List<UInt16>();
            Boolean result = false;
            try
            {
                Open();

                Status _status = _logCommands.GetLogConfiguration(LoggerType, out dueDateFormat1, out dueDate1, out dueDateFormat2, out dueDate2, out maxIntervalRecordsFormat, out maxIntervalRecords, out intervalFormat, out interval, out depth, out arrRegisterIds);

                // This HandleStatus overload returns the result and fills errorMessage and
                // StackTraceIfError. It runs before InternalClose.
                result = HandleStatus("GetLogConfiguration", _status, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                // Closing in the catch covers an exception from Open, from the command or from
                // HandleStatus, so the port is released on that path too.
                InternalClose();

                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;

                return false;
            }


            return result;
        }

       
        /// <summary>
        /// Reads numberOfEntriesToRead entries of the listed registers, starting at the absolute
        /// 32-bit id fromLogID. The helper also reports the first id in its reply, the latest id in
        /// the logger and an info word.
        /// </summary>
        public Boolean GetLogIdPastAbs(
            Byte loggerType,
            List<UInt16> arrRegisterIds,
            UInt32 fromLogID,
            UInt16 numberOfEntriesToRead,
            out List<List<KmpRegister>> arrArrRegisters,
            out UInt32 firstLogIDInResponse,
            out UInt32 latestLogIDInLogger,
            out UInt16 info,
            out String errorMessage,
            out String StackTraceIfError)
        {
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;

            Boolean result = false;
            try
            {
                Open();

                // The preset outs above are replaced by the helper's values as soon as it returns,
                // before the status is judged.
                Status _status = _logCommands.GetLogIdPastAbs(loggerType, arrRegisterIds, fromLogID, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);

                result = HandleStatus("GetLogIdPastAbs", _status, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();

                errorMessage = ex.Message;

                StackTraceIfError = ex.StackTrace;

                return false;
            }
            return result;
        }

        /// <summary>
        /// Works like GetLogIdPastAbs, except that the starting point is the 16-bit logEntryOffset
        /// passed to GetLogLastEntryPastAbs instead of a 32-bit log id.
        /// </summary>
        public Boolean GetLogLastEntryPastAbs(
            byte loggerType,
            List<UInt16> arrRegisterIds,
            UInt16 logEntryOffset,
            UInt16 numberOfEntriesToRead,
            out List<List<KmpRegister>> arrArrRegisters,
            out UInt32 firstLogIDInResponse,
            out UInt32 latestLogIDInLogger,
            out UInt16 info,
            out String errorMessage,
            out String StackTraceIfError)
        {
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;

            Boolean result = false;
            try
            {
                Open();

                Status _status = _logCommands.GetLogLastEntryPastAbs(loggerType, arrRegisterIds, logEntryOffset, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);

                result = HandleStatus("GetLogLastEntryPastAbs", _status, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();

                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;

                return false;
            }
            return result;
        }

        /// <summary>
        /// Sends the request string through the JSON-to-KMP helper and returns its answer string.
        /// answer is preset to an empty string so it has a value if an exception occurs before the
        /// helper assigns it.
        /// </summary>
        public Boolean GetData(String request, out String answer, out String ErrorMessage, out String StackTraceIfError)
        {
            answer = "";

            Boolean fResult = false;
            try
            {
                Open();

                // The answer is returned even when HandleStatus reports failure, so callers should
                // check the result before using it.
                Status _status = _jsonToKmpCommands.GetData(request, out answer);

                fResult = HandleStatus("GetData", _status, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();

                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;

                return false;
            }

            return fResult;
        }
        #endregion

		/// <summary>
		/// Asks the file-download helper for a nonce of the given keyType and collects the reply
		/// bytes in responseBytes. The method returns true whenever no exception is thrown, and on
		/// an exception it returns the message and stack trace.
		/// </summary>
		public bool GetNounce(byte keyType, out Int32 nounce, out string errorMessage, out string stackTrace)
        {
			nounce = 0;
            errorMessage = String.Empty;
			stackTrace = String.Empty;

            try
            {
                Open();

				List<byte> responseBytes = new List<byte>();

                Status commandStatus = _fileDownloadKmpCommands.GetNonce(keyType, responseBytes);
                InternalClose();

				HandleStatus("GetNounce", commandStatus);
				if (commandStatus == Status.Ack)
				{
                }

                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                stackTrace = e.StackTrace;
                return false;
            }
        }

		#region Pressure Meas

		/// <summary>
		/// Reads one pressure event, starting at fromRecord, in packets and decodes it. Each
		/// request sends a packet number and a data pointer, and the control code in the reply
		/// decides whether its payload is kept and whether the loop goes on. The collected bytes
		/// are decoded into a clock, an info word, six decimal values and a list of 16-bit samples.
		/// </summary>
		public bool GetPressureEvent(Byte fromRecord, out Byte controlCode, out DateTime clock, out UInt16 info, out Decimal avgPmax, out Decimal avgPmin, out Decimal ampPmax, out Decimal ampPmin, out Decimal avgVarSkew, out Decimal avgAmpVar, out List<UInt16> samples, out String errorMessage)
        {
            Boolean _fResult = true;
            controlCode = 0;
            int _badStatus = 0;
            int _packetNumber = 1;
            // _tmp stays 1 and is sent as the packet number. The loop therefore runs while
            // _packetNumber is 1, and ends once a code that increments _packetNumber arrives
            // (0x40, 0xC0 or 0xC8) or a break is taken.
            byte _tmp = 1;
            byte _dataLenght = 0;
            bool _fAbort = false;
            bool _fStopLooking = false;
            info = 0;
            avgPmax = 0.0M;
            avgPmin = 0.0M;
            ampPmax = 0.0M;
            ampPmin = 0.0M;
            avgVarSkew = 0.0M;
            avgAmpVar = 0.0M;
            // clock defaults to the current time and is replaced only when the payload is decoded.
            clock = DateTime.Now;
            samples = new List<ushort>();
            errorMessage = "";
            List<Byte> _Data = new List<byte>();

            try
            {
                Open();
                // dataPointer starts at zero. After each reply it takes the pointer the meter
                // returned, so the next request continues from there.
                UInt16 dataPointer = 0;

                while (_tmp >= _packetNumber)
                {
                    UInt16 _nextDataPointer;
                    Byte _packetCount;
                    List<Byte> _packetData;
                    // Each request sends fromRecord, the packet number and the current pointer.
                    // The helper returns the payload length, the control code, the next pointer, a
                    // packet count and the payload bytes.
                    Status commandStatus = _pressureMeterCommands.GetPressureEvents(fromRecord, _tmp, dataPointer, out _dataLenght, out controlCode, out _nextDataPointer, out _packetCount, out _packetData);

                    // A non-Ack status closes the port and returns at once.
                    if (commandStatus != Status.Ack)
                    {
                        InternalClose();
                        return false;
                    }

                    switch (controlCode)
                    {
                        case 0x00:  //continue
                            _Data.AddRange(_packetData);
                            _badStatus = 0;
                            _fStopLooking = false;
                            break;

                        case 0x08:    //beginning of fast transfer
                            _Data.AddRange(_packetData);
                            _badStatus = 0;
                            _fStopLooking = false;
                            break;

                        // 0x20 sets _fAbort and counts toward the limit of four checked below.
                        // Only 0x00, 0x08, 0xC0 and 0xC8 reset the count.
                        case 0x20:   //Old timeStamp
                            _fAbort = true;
                            _badStatus++;
                            break;

                        // 0x40 keeps the payload and raises _packetNumber to 2, which ends the
                        // loop after this reply.
                        case 0x40:   //More Data
                            _Data.AddRange(_packetData);
                            _packetNumber++;
                            break;

                        case 0x60:   //InvalidRegister
                            _fStopLooking = true;
                            errorMessage = "Parameter error. Invalid FR, invalid FS";
                            _fAbort = true;
                            break;

                        // 0x80 keeps its payload and sets _fStopLooking but leaves _packetNumber
                        // at 1. Whether the loop then ends depends on the checks after the switch.
                        case 0x80:
                            _fStopLooking = true;
                            _Data.AddRange(_packetData);
                            break;

                        // 0x90 closes the port and returns true at once, with errorMessage set and
                        // every decoded out left at its default.
                        case 0x90:
                            errorMessage = "Log is empty";
                            _fAbort = true;
                            InternalClose();
                            return true;

                        // 0xA0 is handled like 0x60: it sets the stop and abort flags and the
                        // parameter error message.
                        case 0xA0:
                            _fStopLooking = true;
                            errorMessage = "Parameter error. Invalid FR, invalid FS";
                            _fAbort = true;
                            break;

                        case 0xC0: //continue More data
                            _Data.AddRange(_packetData);
                            _badStatus = 0;
                            _fStopLooking = false;
                            _packetNumber++;
                            break;

                        case 0xC8:    //ending of fast transfer
                            _Data.AddRange(_packetData);
                            _badStatus = 0;
                            _fStopLooking = false;
                            _packetNumber++;
                            break;

                        // 0xE0 changes no state, so the loop requests again from the new data
                        // pointer.
                        case 0xE0:    //Invalid Clock
                            break;
                    }
                    // The pointer is updated for every code that reaches this point, including the
                    // abort codes.
                    dataPointer = _nextDataPointer;

                    // When an abort code has set the stop flag and the reply carried no data, the
                    // read ends with the empty-log message, which replaces any parameter error
                    // text. _fResult stays true in this case.
                    if (_fStopLooking)
                    {
                        if (_fAbort && _dataLenght == 0)
                        {
                            errorMessage = "The log is empty";
                            break;
                        }
                    }

                    // Four 0x20 replies counted without a reset make the method return false.
                    // _fAbort is never cleared once it has been set.
                    if (_fAbort && _badStatus == 4)
                    {
                        errorMessage = "Kunne ikke læse pressureEvent log fra måleren";
                        _fResult = false;
                        break;
                    }
                }
                InternalClose();
                // Decoding happens only when no abort code was seen. If the loop ended with
                // _fAbort set but _fResult still true, the method returns true with default outs
                // and an errorMessage, so callers must check errorMessage as well.
                if (_fResult && !_fAbort)
                {
                    // Bytes 0 to 3 hold the date as a decimal yymmdd number: 51120 gives year 2000
                    // + 5, month 11, day 20.
                    Int32 _clock = _Data.ToInt(0, true);
                    Int32 _year = 2000 + (_clock / 10000);
                    Int32 _month = (_clock % 10000) / 100;
                    Int32 _day = _clock % 100;
                    // Bytes 4 to 7 hold the time as a decimal hhmmss number: 81530 gives 8 hours,
                    // 15 minutes, 30 seconds. A value that does not form a valid date or time
                    // throws from the DateTime constructor and ends in the catch below.
                    Int32 _time = _Data.ToInt(4, true);
                    Int32 _hour = _time / 10000;
                    Int32 _minutes = (_time % 10000) / 100;
                    Int32 _second = _time % 100;
                    clock = new DateTime(_year, _month, _day, _hour, _minutes, _second);
                    // After the clock the layout is fixed: the info word at byte 8, then six
                    // 4-byte floats at bytes 10, 14, 18, 22, 26 and 30, each turned into a
                    // decimal.
                    info = _Data.ToUShort(8, true);
                    avgPmax = _Data.ToSingleToDecimal(10, true);
                    avgPmin = _Data.ToSingleToDecimal(14, true);
                    ampPmax = _Data.ToSingleToDecimal(18, true);
                    ampPmin = _Data.ToSingleToDecimal(22, true);
                    avgVarSkew = _Data.ToSingleToDecimal(26, true);
                    avgAmpVar = _Data.ToSingleToDecimal(30, true);
                    // Every byte pair from index 34 to the end is read as one sample, so a payload
                    // of 40 bytes yields three samples.
                    for (int i = 34; i < _Data.Count; i += 2)
                    {
                        samples.Add(_Data.ToUShort(i, true));
                    }
                    return true;
                }
                return _fResult;
            }
            catch (Exception e)
            {
                // Any exception, including a bad date, returns false with its message, and the
                // port is closed here.
                InternalClose();
                errorMessage = e.Message;
                return false;
            }
        }
		#endregion

		#region Histogram

		/// <summary>
		/// Reads the histogram through the compressed-log helper with the fixed arguments 0, 0 and
		/// 12. It returns the profile, the status, the two times and the histogram registers.
		/// </summary>
		public bool GetHistogramValues(out Byte Profile, out Byte Status, out DateTime StartTime, out DateTime LastUpdateTime, out List<KmpRegister> HistogramValues, out String errorMessage, out String StackTraceIfError)
        {
            Profile = 0;
            Status = 0;
            StartTime = new DateTime();
            LastUpdateTime = new DateTime();
            HistogramValues = new List<KmpRegister>();
            Boolean result = false;

            try
            {
                Open();
                UInt32 _StartTime;
                UInt32 _LastUpdateTime;
                // The times come back as raw UInt32 values and are converted to DateTime only
                // after the status has been handled.
                var _status = _logCommands.GetHistogramValues(0, 0, 12, out Profile, out Status, out _StartTime, out _LastUpdateTime, out HistogramValues);

                result = HandleStatus("GetHistogramValues", _status, out errorMessage, out StackTraceIfError);
                // Both times are counted in seconds from the start of 2000; a raw value of 86400
                // becomes one day after that base. They are converted even when HandleStatus
                // reports failure.
                StartTime = new DateTime(2000, 1, 1).AddSeconds(_StartTime);
                LastUpdateTime = new DateTime(2000, 1, 1).AddSeconds(_LastUpdateTime);
                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();

                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return result;
        }

        /// <summary>
        /// Reads the histogram limits with the fixed arguments 0, 0 and 13. The limits come back in
        /// HistogramValues as KmpRegister entries, together with the profile and status.
        /// </summary>
        public bool GetHistogramLimits(out Byte Profile, out Byte Status, out List<KmpRegister> HistogramValues, out String errorMessage, out String StackTraceIfError)
        {
            Profile = 0;
            Status = 0;
            HistogramValues = new List<KmpRegister>();
            Boolean result = false;
            try
            {
                Open();

                // The preset empty list is replaced by the helper's list as soon as it returns.
                var _status = _logCommands.GetHistogramLimits(0, 0, 13, out Profile, out Status, out HistogramValues);

                result = HandleStatus("GetHistogramLimits", _status, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();

                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return result;
        }

        /// <summary>
        /// Clears the histogram through the compressed-log helper and returns the handled status.
        /// Like the other logging methods, it closes the port on both the success and the exception
        /// path.
        /// </summary>
        public bool ClrHistogram(out String errorMessage, out String StackTraceIfError)
        {
            Boolean result = false;

            try
            {
                Open();

                // The single argument 0 is passed unchanged to the helper's ClrHistogram.
                Status _status = _logCommands.ClrHistogram(0);

                result = HandleStatus("ClrHistogram", _status, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();

                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;

                return false;
            }
            return result;
        }
        #endregion
    }
}
