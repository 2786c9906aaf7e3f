/*
 * Wraps a meter logger reader, inherited from the communication base class, into calls that each
 * set the target address, read or clear one kind of logger data, and return a success flag with
 * results in out parameters. Raw register values are converted to decimals or strings, and the
 * status words sent back by the meter decide whether a read counts as successful. The log-view
 * helpers build numbered list entries (label plus date or number) for a logger, either by reading
 * dates or by extrapolating them from a few entries. A pressure event read for register 1003 is
 * cached in fields, so the other pressure registers and the samples string must be requested after
 * it. Authorization depends on SetProtectedLogger having been called first, because that call
 * stores the protection flag and serial number that Authorize uses.
 */
using Keystone.Utilities.Registers;
using LogView.Common;
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static PeldaVex.LogView.Common.ClsRegister;

namespace PeldaVex.LogView
{
    public class ClsMain : MeterCommunication
    {
        #region Constructors

        /// <summary>
        /// Shared helper used only by Authorize, to load the key and response that belong to the
        /// stored serial number.
        /// </summary>
        private clsCommon _common;

        public ClsMain(ComportPicker comportPicker, clsCommon common) : base(comportPicker)
        {
            _common = common;
        }

        #endregion Constructors

        #region Get Methods

        /// <summary>
        /// Reads up to numberOfEntriesToRead entries of one register backwards from fromLogId,
        /// converts them to decimals, and judges success from both the transfer result and the
        /// meter's info response flags. When the meter reports a formatting change part way, the
        /// remaining entries are fetched by calling this method again and appended.
        /// </summary>
        public bool GetLogIdPastAbs(byte basicAddress, byte loggerType, ushort registerId, uint fromLogId, byte numberOfEntriesToRead, out List<decimal> arrValues, out byte unitId, out bool outOfRange, out string errorMessage, out string stackTraceIfError)
        {
            arrValues = new List<decimal>();
            unitId = 0;
            outOfRange = false;
            // The address is kept on the base object between calls, so each method here sets it
            // itself rather than relying on the address left by an earlier call.
            base.SetBasicAddress(basicAddress);
            bool isOk;
            List<List<KmpRegister>> registers;

            ushort infoResponse;
            uint nextValidID, lastValidID;
            // Only one register id is requested, so registers[0] holds that register's values for
            // all returned entries; the last and next valid ids are not used.
            isOk = base.LoggerReader.GetLogIdPastAbs(loggerType, new List<ushort>() { registerId }, fromLogId, (ushort)numberOfEntriesToRead, out registers, out lastValidID, out nextValidID, out infoResponse, out errorMessage, out stackTraceIfError);

            if (isOk)
            {
                for (int i = 0; i < registers[0].Count; i++)
                {
                    arrValues.Add(KmpRegisterConversion.ConvertToDecimal(registers[0][i]));
                    // Each entry overwrites unitId, so the unit of the last returned entry is the
                    // one reported; with no entries it stays 0.
                    unitId = registers[0][i].Unit;
                }

                // A successful transfer clears any text the reader set; the info response checks
                // below may still fill it again.
                errorMessage = "";

                ClsInfoResponse clsInfoResponse = new ClsInfoResponse(infoResponse);
                // outOfRange starts false here, so it simply takes the out-of-range flag, which on
                // its own does not make the call fail.
                outOfRange = outOfRange || clsInfoResponse.Bit01OutOfRange;

                // Bits 00, 02, 03, 04, 08 to 13 each turn the result into a failure; bit 01 and
                // bit 05 are handled separately and do not fail the call.
                if (clsInfoResponse.Bit00NoLogEntriesInLogger)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit02Reserved)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit03UnsupportedRegister)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit04BufferSizeLimit)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit08MemoryError)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit09InvalidRequest)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit10InternalError)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit11Reserved)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit12AccessRightsNotSufficient)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit13BufferSizeLimit)
                {
                    isOk = false;
                }

                if (!isOk)
                {
                    // The message carries the decoded info response so the caller can see which
                    // flags were set.
                    errorMessage = "InfoResponse = " + clsInfoResponse;
                }

                // Continuation: for example, asking for 10 entries from id 500 and getting 4 back
                // with the formatting flag set issues a second read from 496 (500 − 4) for 6 (10 −
                // 4) more entries.
                if (isOk && clsInfoResponse.Bit05FormattingInLoggerChanged && !clsInfoResponse.Bit01OutOfRange)
                {
                    List<decimal> arrValues2;
                    // The nested call overwrites unitId, outOfRange, errorMessage and
                    // stackTraceIfError with its own values, so those outputs describe the last
                    // read only.
                    isOk = GetLogIdPastAbs(basicAddress, loggerType, registerId,
                        (uint)(fromLogId - arrValues.Count), (byte)(numberOfEntriesToRead - arrValues.Count), out arrValues2, out unitId, out outOfRange, out errorMessage, out stackTraceIfError);

                    if (isOk)
                    {
                        foreach (decimal item in arrValues2)
                        {
                            arrValues.Add(item);
                        }
                    }
                }

                // Fewer entries than requested, after any continuation, is reported as out of
                // range while the call still returns true.
                if (isOk && numberOfEntriesToRead != arrValues.Count)
                {
                    outOfRange = true;
                }
            }

            return isOk;
        }

        /// <summary>
        /// Same flow as the decimal overload, including the flag checks and the continuation read,
        /// but each register value is converted to its string form.
        /// </summary>
        public bool GetLogIdPastAbs(byte basicAddress, byte loggerType, ushort registerId, uint fromLogId, byte numberOfEntriesToRead, out List<string> arrValues, out byte unitId, out bool outOfRange, out string errorMessage, out string stackTraceIfError)
        {
            arrValues = new List<string>();
            unitId = 0;
            outOfRange = false;
            base.SetBasicAddress(basicAddress);
            bool isOk;
            List<List<KmpRegister>> registers;

            ushort infoResponse;
            uint lastID, nextID;
            isOk = base.LoggerReader.GetLogIdPastAbs(loggerType, new List<ushort>() { registerId }, fromLogId, (ushort)numberOfEntriesToRead, out registers, out lastID, out nextID, out infoResponse, out errorMessage, out stackTraceIfError);

            if (isOk)
            {
                for (int i = 0; i < registers[0].Count; i++)
                {
                    arrValues.Add(KmpRegisterConversion.ConvertToString(registers[0][i]));
                    unitId = registers[0][i].Unit;
                }

                errorMessage = "";

                ClsInfoResponse clsInfoResponse = new ClsInfoResponse(infoResponse);
                // As in the decimal overload, out-of-range alone is reported through outOfRange
                // and does not make the result false.
                outOfRange = outOfRange || clsInfoResponse.Bit01OutOfRange;

                if (clsInfoResponse.Bit00NoLogEntriesInLogger)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit02Reserved)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit03UnsupportedRegister)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit04BufferSizeLimit)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit08MemoryError)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit09InvalidRequest)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit10InternalError)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit11Reserved)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit12AccessRightsNotSufficient)
                {
                    isOk = false;
                }

                if (clsInfoResponse.Bit13BufferSizeLimit)
                {
                    isOk = false;
                }

                if (!isOk)
                {
                    errorMessage = "InfoResponse = " + clsInfoResponse;
                }

                if (isOk && clsInfoResponse.Bit05FormattingInLoggerChanged && !clsInfoResponse.Bit01OutOfRange)
                {
                    List<string> arrValues2;
                    // Same continuation arithmetic as the decimal overload: the start id moves
                    // back by the count already read and the remaining count shrinks by it.
                    isOk = GetLogIdPastAbs(basicAddress, loggerType, registerId,
                        (uint)(fromLogId - arrValues.Count), (byte)(numberOfEntriesToRead - arrValues.Count), out arrValues2, out unitId, out outOfRange, out errorMessage, out stackTraceIfError);

                    if (isOk)
                    {
                        foreach (string item in arrValues2)
                        {
                            arrValues.Add(item);
                        }
                    }
                }

                if (isOk && numberOfEntriesToRead != arrValues.Count)
                {
                    outOfRange = true;
                }
            }

            return isOk;
        }

        /// <summary>
        /// Produces the logger's register id list and its depth; the depth is always recomputed
        /// from the first and latest log ids whenever the configuration step succeeded with a
        /// non-zero depth.
        /// </summary>
        public bool GetLogConfiguration(byte basicAddress, byte loggerType, List<uint> standardRegisterIds, out ushort depth, out List<uint> arrRegIDs, out string errorMessage, out string stackTraceIfError)
        {
            errorMessage = "";
            stackTraceIfError = "";

            bool isOk = true;

            base.SetBasicAddress(basicAddress);

            // When the caller supplies a standard list and the service-log check is off, the
            // meter's configuration is not read; depth 1 only marks the result as non-empty so the
            // depth measurement below still runs.
            if (standardRegisterIds != null && !clsSecurityCheck.ServiceLog)
            {
                depth = 1;
                // The caller's list object itself is returned, not a copy, so later changes to
                // arrRegIDs also change standardRegisterIds.
                arrRegIDs = standardRegisterIds;
            }
            else
            {
                List<ushort> list;

                // Only the depth and the register list are kept from the configuration reply; the
                // other outputs are discarded.
                isOk = base.LoggerReader.GetLogConfiguration(loggerType, out _, out _, out _, out _,
                out _, out _, out _, out _, out depth, out list, out errorMessage, out stackTraceIfError);

                // The meter returns 16-bit ids; they are widened to uint so both branches yield
                // the same list type.
                arrRegIDs = new List<uint>(from ri in list select (uint)ri);
                RemoveDuplicates(arrRegIDs);
            }
            
            // The configured depth is replaced by the number of entries actually present, measured
            // from the logger's first and latest ids.
            if (isOk && depth > 0)
            {
                ushort startRegisterId2 = 1002;
                ushort lastValid2 = 65535;
                ushort noOfEntries2 = 1;
                uint firstIndex2, latestIndex2;
                List<List<KmpRegister>> logLines2;
                ushort infoResponse2;

                isOk = base.LoggerReader.GetLogLastEntryPastAbs(loggerType, new List<ushort>() { startRegisterId2 }, lastValid2, noOfEntries2,
                    out logLines2, out firstIndex2, out latestIndex2, out infoResponse2, out errorMessage, out stackTraceIfError);

                // The depth is set only when the read succeeded, the info response is exactly 0
                // and the id range is sane; for first 100 and latest 149 it becomes 50, otherwise
                // 0.
                if (isOk && infoResponse2 == 0 && latestIndex2 >= firstIndex2 && ((latestIndex2 - firstIndex2) < 65535))
                    depth = Convert.ToUInt16(latestIndex2 - firstIndex2 + 1);
                else
                    depth = 0;
            }

            return isOk;
        }

        /// <summary>
        /// For each of the ids 383 to 390 that appears in the list, a paired lower id is removed
        /// (383 removes 123, 384 removes 125, and so on up to 390 removing 144).
        /// </summary>
        private void RemoveDuplicates(List<uint> arrRegIDs)
        {
            if (arrRegIDs.Contains(383u))
            {
                // List.Remove deletes only the first matching element and does nothing if the id
                // is absent.
                arrRegIDs.Remove(123u);
            }

            if (arrRegIDs.Contains(384u))
            {
                arrRegIDs.Remove(125u);
            }

            if (arrRegIDs.Contains(385u))
            {
                arrRegIDs.Remove(127u);
            }

            if (arrRegIDs.Contains(386u))
            {
                arrRegIDs.Remove(129u);
            }

            if (arrRegIDs.Contains(387u))
            {
                arrRegIDs.Remove(138u);
            }

            if (arrRegIDs.Contains(388u))
            {
                arrRegIDs.Remove(140u);
            }

            if (arrRegIDs.Contains(389u))
            {
                arrRegIDs.Remove(142u);
            }

            if (arrRegIDs.Contains(390u))
            {
                arrRegIDs.Remove(144u);
            }
        }

        /// <summary>
        /// Reads the last entry of register 1002 with last valid id 0xFFFF to learn the oldest and
        /// newest log ids of the logger.
        /// </summary>
        public bool GetFirstAndLatestLogId(byte basicAddress, byte loggerType, out uint firstLogId, out uint latestLogId, out string errorMessage, out string stackTraceIfError)
        {
            ushort registerId = 1002;
            ushort lastValidId = 65535;//0xFFFF
            ushort numberOfEntriesToRead = 1;

            base.SetBasicAddress(basicAddress);
            ushort InfoResponse;
            List<List<KmpRegister>> registers;

            bool isOk = base.LoggerReader.GetLogLastEntryPastAbs(loggerType, new List<ushort>() { registerId }, lastValidId,
                numberOfEntriesToRead, out registers, out firstLogId, out latestLogId, out InfoResponse, out errorMessage, out stackTraceIfError);

            // An odd info response means bit 0 is set; together with an inverted or too wide range
            // (0xFFFF or more apart) it makes both ids 0.
            if (!isOk || InfoResponse % 2 != 0 || latestLogId < firstLogId || (latestLogId - firstLogId >= 0xFFFF))
            {
                firstLogId = 0;
                latestLogId = 0;
            }            

            // The return value reflects only the transfer, so a true result can come with both ids
            // reset to 0; callers should check the ids too.
            return isOk;
        }

        /// <summary>
        /// The reader fills the given list with the timestamps found between the two timestamp
        /// arguments.
        /// </summary>
        public bool GetHistoricalHourDataTimeStamps(byte basicAddress, ushort timestamp1, ushort timestamp2, out List<DateTime> values, out string errorMessage)
        {
            values = new List<DateTime>();

            base.SetBasicAddress(basicAddress);

            return base.LoggerReader.GetHistHourData(timestamp1, timestamp2, values, out errorMessage);
        }

        /// <summary>
        /// Reads hourly historical values of one register between two timestamps and converts them
        /// to decimals; unitId is taken from the last value.
        /// </summary>
        public bool GetHistHourData(byte basicAddress, ushort registerId, ushort timestamp1, ushort timestamp2, out List<decimal> values,
            out byte unitId, out string errorMessage)
        {
            values = new List<decimal>();
            unitId = 0;
            errorMessage = "";
            base.SetBasicAddress(basicAddress);

            try
            {
                List<KmpRegister> kmpRegs;
                bool result;
                // The success flag comes back from the reader as an out value rather than a return
                // value; exceptions from the read or conversion are turned into false with their
                // message.
                base.LoggerReader.GetHistHourData(registerId, timestamp1, timestamp2, out kmpRegs, out result);

                foreach (KmpRegister kmpReg in kmpRegs)
                {
                    values.Add(KmpRegisterConversion.ConvertToDecimal(kmpReg));

                    unitId = kmpReg.Unit;
                }

                return result;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the histogram values and their status byte; numberOfDecimals and unitId are taken
        /// from the last converted value and stay 0 when no values arrive.
        /// </summary>
        public bool GetHistogramValues(byte basicAddress, out byte profile, out byte status, out DateTime startTime, out DateTime lastUpdateTime, out List<decimal> histogramValues, out byte numberOfDecimals, out byte unitId, out string errorMessage, out string stackTraceIfError)
        {
            histogramValues = new List<decimal>();
            numberOfDecimals = 0;
            unitId = 0;
            base.SetBasicAddress(basicAddress);

            bool isOk;
            List<KmpRegister> kmpRegs;

            isOk = base.LoggerReader.GetHistogramValues(out profile, out status, out startTime, out lastUpdateTime, out kmpRegs, out errorMessage, out stackTraceIfError);

            if (isOk)
            {
                foreach (KmpRegister kmpReg in kmpRegs)
                {
                    histogramValues.Add(KmpRegisterConversion.ConvertToDecimal(kmpReg));
                    numberOfDecimals = KmpRegisterConversion.NoDecimals(kmpReg);
                    unitId = kmpReg.Unit;
                }

                // Status decoding: bits 01, 02, 03 and 07 fail the call; bit 04 fails it only when
                // the tail or the head of the logger is missing. Bit 00 is not checked.
                clsHistogramStatus histogramStatus = new clsHistogramStatus(status);

                if (histogramStatus.Bit01_Reserved)
                {
                    isOk = false;
                }

                if (histogramStatus.Bit02_Reserved)
                {
                    isOk = false;
                }

                if (histogramStatus.Bit03_Reserved)
                {
                    isOk = false;
                }

                if (histogramStatus.Bit04_BufferSizeLimit)
                {
                    if (!histogramStatus.Bit05_TailOfLoggerIsIncluded || !histogramStatus.Bit06_HeadOfLoggerIsIncluded)
                    {
                        isOk = false;
                    }
                }

                if (histogramStatus.Bit07_IdNotSupported)
                {
                    isOk = false;
                }

                if (!isOk)
                {
                    // The message includes the decoded status so the failing bits can be seen.
                    errorMessage = "HistogramValuesStatus = " + histogramStatus;
                }
            }

            return isOk;
        }

        /// <summary>
        /// Reads the histogram limits with the same status rules as GetHistogramValues; only the
        /// prefix of the error message differs.
        /// </summary>
        public bool GetHistogramLimits(byte basicAddress, out byte profile, out byte status, out List<decimal> histogramLimits, out byte numberOfDecimals, out byte unitId, out string errorMessage, out string stackTraceIfError)
        {
            histogramLimits = new List<decimal>();
            numberOfDecimals = 0;
            unitId = 0;
            base.SetBasicAddress(basicAddress);

            bool isOk;
            List<KmpRegister> kmpRegs;

            isOk = base.LoggerReader.GetHistogramLimits(out profile, out status, out kmpRegs, out errorMessage, out stackTraceIfError);

            if (isOk)
            {
                foreach (KmpRegister kmpReg in kmpRegs)
                {
                    histogramLimits.Add(KmpRegisterConversion.ConvertToDecimal(kmpReg));
                    numberOfDecimals = KmpRegisterConversion.NoDecimals(kmpReg);
                    unitId = kmpReg.Unit;
                }

                clsHistogramStatus histogramStatus = new clsHistogramStatus(status);

                if (histogramStatus.Bit01_Reserved)
                {
                    isOk = false;
                }

                if (histogramStatus.Bit02_Reserved)
                {
                    isOk = false;
                }

                if (histogramStatus.Bit03_Reserved)
                {
                    isOk = false;
                }

                if (histogramStatus.Bit04_BufferSizeLimit)
                {
                    if (!histogramStatus.Bit05_TailOfLoggerIsIncluded || !histogramStatus.Bit06_HeadOfLoggerIsIncluded)
                    {
                        isOk = false;
                    }
                }

                if (histogramStatus.Bit07_IdNotSupported)
                {
                    isOk = false;
                }

                if (!isOk)
                {
                    errorMessage = "HistogramLimitsStatus = " + histogramStatus;
                }
            }

            return isOk;
        }

        /// <summary>
        /// Clears the histogram on the meter; a failure whose message is exactly "ClrHistogram
        /// error" is still reported as success, and that message stays in errorMessage.
        /// </summary>
        public bool ClrHistogram(byte basicAddress, out string errorMessage, out string stackTraceIfError)
        {
            base.SetBasicAddress(basicAddress);
            bool isOk = base.LoggerReader.ClrHistogram(out errorMessage, out stackTraceIfError);

            if (!isOk && errorMessage == "ClrHistogram error")
            {
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// For a protected logger, runs a request, key lookup and response exchange with the meter;
        /// for an unprotected one it returns success with empty strings without contacting the
        /// meter.
        /// </summary>
        public async Task<(bool, string, string)> Authorize(byte basicAddress)
        {
            if (_protectedLogger)
            {
                string securityResponse = string.Empty, securityRequestKey = string.Empty, securityKey = string.Empty;
                base.SetBasicAddress(basicAddress);

                bool isOk;

                // The first exchange returns the request key used in the second step; its other
                // outputs are overwritten by later steps.
                isOk = base.LoggerReader.GetData("470103", out securityRequestKey, out securityResponse, out securityKey);

                string garlenorKey = "", securityRequest = "";

                if (isOk)
                {
                    (isOk, garlenorKey, securityResponse) = await _common.LoadDataGARLENOR(_serialNo);
                }

                if (isOk)
                {
                    // Characters 8 to 15 of the first request key are used, so that key must be at
                    // least 16 characters long; Substring throws for a shorter one.
                    isOk = clsAuthenticate.GetAuthenticateRequest(garlenorKey, securityRequestKey.Substring(8, 8), out securityRequest, out securityResponse);
                }

                if (isOk)
                {
                    isOk = base.LoggerReader.GetData(securityRequest, out securityRequestKey, out securityResponse, out securityKey);
                }

                // This check runs even after an earlier failure, and a returned key of six
                // characters or fewer always means failure.
                if (securityRequestKey.Length <= 6)
                {
                    isOk = false;
                }

                // securityResponse and securityKey are those of the last step that ran, so after
                // an early failure they may come from the key lookup or the first exchange.
                return (isOk, securityResponse, securityKey);
            }
            else
            {
                string securityResponse, securityKey;
                securityResponse = securityKey = "";

                return (true, securityResponse, securityKey);
            }
        }

        /// <summary>
        /// Serial number of the addressed meter, read by SetProtectedLogger and used by Authorize.
        /// </summary>
        private uint _serialNo = 0;

        /// <summary>
        /// Selects which branch Authorize takes; it stays false until SetProtectedLogger sets it.
        /// </summary>
        private bool _protectedLogger = false;

        public void SetProtectedLogger(byte basicAddress, bool protectedLogger)
        {
            _protectedLogger = protectedLogger;

            if (_protectedLogger)
            {
                // The serial number is read only for protected loggers; the read's success is not
                // checked, so a failed read leaves _serialNo unchanged.
                base.ReadSerialNo(basicAddress, out _serialNo);
            }
        }

        /// <summary>
        /// Routes a historical read to the reader method for the given log id, appending results to
        /// the caller's list rather than replacing it.
        /// </summary>
        public bool GetHistoricalData(byte basicAddress, byte logId, ushort registerId, ushort fromRecord, byte numberOfRecords, List<decimal> arrValues,
            out byte unitId, out string errorMessage)
        {
            base.SetBasicAddress(basicAddress);

            bool result;
            byte status;

            switch (logId)
            {
                // 0x63 is 99, the hour log; 100 to 103 select the year, month, day and info logs.
                case 0x63:
                result = base.LoggerReader.GetHistHourData(registerId, fromRecord, numberOfRecords, arrValues, out unitId, out errorMessage);
                break;

                case 100:
                result = base.LoggerReader.GetHistYearData(registerId, fromRecord, numberOfRecords, arrValues, out status, out unitId, out errorMessage);
                break;

                case 101:
                result = base.LoggerReader.GetHistMonthData(registerId, fromRecord, numberOfRecords, arrValues, out status, out unitId, out errorMessage);
                break;

                case 102:
                result = base.LoggerReader.GetHistDayData(registerId, fromRecord, numberOfRecords, arrValues, out status, out unitId, out errorMessage);
                break;

                case 103:
                result = base.LoggerReader.GetHistInfoData(registerId, fromRecord, numberOfRecords, arrValues, out unitId, out errorMessage);
                break;

                case 200:
                // Log 200 is served from the pressure event cache in this class instead of a
                // single reader call.
                result = GetPressureLog(basicAddress, registerId, fromRecord, numberOfRecords, arrValues, out unitId, out errorMessage);
                break;

                default:
                // Any other log id goes to the generic historical read; its status output is
                // discarded in this and the other cases.
                result = base.LoggerReader.GetHistoricalData(logId, registerId, fromRecord, numberOfRecords, arrValues, out status, out unitId, out errorMessage);
                break;
            }

            return result;
        }

        /// <summary>
        /// Cache of the last pressure event read for register 1003; GetPressureLog serves registers
        /// 1 to 6, 99, 1002 and 1003 from it, and the string GetHistoricalData serves the samples
        /// for log 200.
        /// </summary>
        decimal _1003date, _1002Time, _0099Info, _0001AvgPMin, _0002AvgPMax, _0003AmpPMin, _0004AmpPMax, _0005AvgVarSkew, _0006AvgAmpVar;
        string _0008Samples = "";

        /// <summary>
        /// Reads a pressure event only when register 1003 is requested, then appends the cached
        /// value of the requested register, so 1003 has to be requested first for each record.
        /// </summary>
        public bool GetPressureLog(byte basicAddress, ushort registerId, ushort fromRecord, byte numberOfRecords, List<decimal> arrValues,
            out byte unitId, out string errorMessage)
        {
            unitId = 0;
            errorMessage = "";

            bool result = true;
            base.SetBasicAddress(basicAddress);

            // Only one record at a time is supported because the cache holds a single event.
            if (numberOfRecords != 1)
            {
                errorMessage = "numberOfRecords != 1";
                return false;
            }

            try
            {
                if (registerId == 1003)
                {
                    DateTime dateTime;
                    ushort samples;

                    decimal avgPMax, avgPMin, ampPMax, ampPMin, avgVarSkew, avgAmpVar;
                    List<ushort> arrSamples;
                    byte p;

					// fromRecord is narrowed to a byte for the event index; the value p from the
					// reply is not used.
					result = base.LoggerReader.GetPressureEvent((byte)fromRecord, out p, out dateTime, out samples, out avgPMax, out avgPMin, out ampPMax, out ampPMin, out avgVarSkew,
                        out avgAmpVar, out arrSamples, out errorMessage);

                    if (result)
                    {
                        // The date is stored as a yymmdd number counted from year 2000 and the
                        // time as hhmmss, for example 13:05:09 becomes 130509; GetFixedLoggerDates
                        // decodes the same layout.
                        _1003date = (dateTime.Year - 2000) * 10000 + dateTime.Month * 100 + dateTime.Day;
                        _1002Time = dateTime.Hour * 10000 + dateTime.Minute * 100 + dateTime.Second;
                        _0099Info = samples;
                        // Keeps four decimals: 1.23456 becomes 12345.6, rounds to 12346 and gives
                        // 1.2346; Math.Round on a decimal rounds midpoints to even.
                        _0002AvgPMax = Math.Round(avgPMax * 10000) * (decimal)0.0001;
                        _0001AvgPMin = Math.Round(avgPMin * 10000) * (decimal)0.0001;
                        _0004AmpPMax = Math.Round(ampPMax * 10000) * (decimal)0.0001;
                        _0003AmpPMin = Math.Round(ampPMin * 10000) * (decimal)0.0001;
                        _0005AvgVarSkew = Math.Round(avgVarSkew * 10000) * (decimal)0.0001;
                        _0006AvgAmpVar = Math.Round(avgAmpVar * 10000) * (decimal)0.0001;
                        // The samples are joined with semicolons and the trailing one removed, for
                        // example 10, 20, 30 become "10;20;30"; no samples give an empty string.
                        _0008Samples = "";
                        foreach (ushort item in arrSamples)
                        {
                            _0008Samples += item.ToString() + ";";
                        }
                        _0008Samples = _0008Samples.TrimEnd(';');
                    }
                }

                // The switch runs even when the event read failed, so a cached value from an
                // earlier event is appended while false is returned; register ids outside the
                // listed ones add nothing.
                switch (registerId)
                {
                    case 1:
                    arrValues.Add(_0001AvgPMin);
                    break;
                    case 2:
                    arrValues.Add(_0002AvgPMax);
                    break;
                    case 3:
                    arrValues.Add(_0003AmpPMin);
                    break;
                    case 4:
                    arrValues.Add(_0004AmpPMax);
                    break;
                    case 5:
                    arrValues.Add(_0005AvgVarSkew);
                    break;
                    case 6:
                    arrValues.Add(_0006AvgAmpVar);
                    break;

                    case 99:
                    arrValues.Add(_0099Info);
                    break;
                    case 1002:
                    arrValues.Add(_1002Time);
                    break;
                    case 1003:
                    arrValues.Add(_1003date);
                    break;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// String version of the historical read: log 200 returns the cached samples text, other
        /// logs go to the generic reader and are converted to strings; unitId is always 0 here.
        /// </summary>
        public bool GetHistoricalData(byte basicAddress, byte logId, ushort registerId, ushort fromRecord, byte numberOfRecords, List<string> arrValues,
            out byte unitId, out string errorMessage)
        {
            unitId = 0;
            errorMessage = "";

            bool result = true;
            base.SetBasicAddress(basicAddress);

            if (logId == 200)
            {
                // This returns the samples of whichever event GetPressureLog cached last, and an
                // empty string if none has been read yet.
                arrValues.Add(_0008Samples);
            }
            else
            {
                try
                {
                    List<KmpRegister> kmpRegs;

                    // Exceptions from the read or the conversion are caught below and reported as
                    // false with their message.
                    base.LoggerReader.GetHistoricalData(logId, registerId, fromRecord, numberOfRecords, out kmpRegs);

                    foreach (KmpRegister kmpReg in kmpRegs)
                    {
                        arrValues.Add(KmpRegisterConversion.ConvertToString(kmpReg));
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    result = false;
                }
            }

            return result;
        }

        #endregion Get Methods

        #region Set methods

        /// <summary>
        /// Sends a refresh of register 199 to the destination address and passes back the base
        /// call's result.
        /// </summary>
        public bool ResetKmpLogger(byte destinationAddress, out string errorMessage, out string stackTraceIfError)
        {
            return base.RefreshRegister(destinationAddress, 199, out errorMessage, out stackTraceIfError);
        }

        #endregion Set methods

        #region LogView related methods

        /// <summary>
        /// Thin wrapper that sets the address and hands all ref values through to the reader, which
        /// updates them in place.
        /// </summary>
        public bool GetLogFromRecordIdTowardsPresent(byte basicAddress, byte logId, ushort[] registers, byte noOfRecords, ushort fromRecordId, ref ushort lastRecordId, ref ushort newestRecordId, ref byte info, ref List<List<KmpRegister>> kmpLogRegisters, out string errorMessage)
        {
            base.SetBasicAddress(basicAddress);
            
            errorMessage = "";
            return base.LoggerReader.GetLogFromRecordIdTowardsPresent(logId, registers, noOfRecords, fromRecordId, ref lastRecordId, ref newestRecordId, ref info, ref kmpLogRegisters, out errorMessage);
        }

        /// <summary>
        /// Builds numbered list entries for a standard logger: real dates for logger types 2 to 7,
        /// plain numbers for other types; depth 0 returns false with an empty list.
        /// </summary>
        public bool GetStandardLoggerDates(byte basicAddress, byte loggerType, ushort depth, string dateStringFormat, out List<(string, object)> cmbItemsList, out string errorMessage, out string stackTraceIfError)
        {
            errorMessage = "";
            stackTraceIfError = "";
            cmbItemsList = new List<(string, object)>();

            if (depth == 0)
                return false;

            // 'normal' loggers
            if (loggerType <= 7 && loggerType >= 2)
            {
                if (loggerType == 2 || loggerType == 3 || loggerType == 4)
                    dateStringFormat = "d";

                // The success of this read is not checked; the newest id is the starting point for
                // the backward reads below.
                GetFirstAndLatestLogId(basicAddress, loggerType, out uint firstLogId, out uint latestLogId, out _, out _);
                uint fromLogId = latestLogId;

                bool isOk;

                if (depth < 5) // show all available entries
                {
                    // With fewer than five entries every date is read directly and numbered from 1
                    // in the order returned.
                    isOk = GetStandardLoggerDates(basicAddress, loggerType, fromLogId, (byte)depth, out List<DateTime> dates);

                    if (isOk)
                    { 
                        for (int i = 0; i < dates.Count; i++)
                        {
                            cmbItemsList.Add(((i + 1).ToString(), dates[i])); 
                        }
                    }
                }
                else
                {
                    // Get the first 3 (oldest) log dates
                    isOk = GetStandardLoggerDates(basicAddress, loggerType, fromLogId, 3, out List<DateTime> arrThreeDates);

                    if (isOk)
                    {
                        // Calculate the time steps between the oldest 3 log dates
                        if (loggerType == 2 || loggerType == 3 || loggerType == 4)
                        {
                            // Calculate the time steps between the oldest 3 log dates
                            int timeStepYear1 = arrThreeDates[1].Year - arrThreeDates[0].Year;
                            // Year, month and day differences are taken component by component, so
                            // a one-month step stays one month even when the months differ in
                            // length.
                            int timeStepMonth1 = arrThreeDates[1].Month - arrThreeDates[0].Month;
                            int timeStepDay1 = arrThreeDates[1].Day - arrThreeDates[0].Day;

                            int timeStepYear2 = arrThreeDates[2].Year - arrThreeDates[1].Year;
                            int timeStepMonth2 = arrThreeDates[2].Month - arrThreeDates[1].Month;
                            int timeStepDay2 = arrThreeDates[2].Day - arrThreeDates[1].Day;

                            // Add the calculated time offsets to the last known date
                            for (int i = 3; i < depth - 1; i++) // exclude the first and last log entry
                            {
                                // Each new date is derived from the previous one, alternating the
                                // first step (odd i) and the second step (even i).
                                DateTime d = arrThreeDates[i - 1];

                                if (i % 2 != 0)
                                {
                                    d = d.AddYears(timeStepYear1);
                                    d = d.AddMonths(timeStepMonth1);
                                    d = d.AddDays(timeStepDay1);
                                    arrThreeDates.Add(d);
                                }
                                else
                                {
                                    d = d.AddYears(timeStepYear2);
                                    d = d.AddMonths(timeStepMonth2);
                                    d = d.AddDays(timeStepDay2);
                                    arrThreeDates.Add(d);
                                }
                            }
                        }
                        else
                        {
                            // Calculate the time steps between the oldest 3 log dates
                            // (seconds are always 0)
                            TimeSpan timeStep1 = arrThreeDates[1].AddSeconds(-arrThreeDates[1].Second)
                                - arrThreeDates[0].AddSeconds(-arrThreeDates[0].Second);

                            // Seconds are stripped before subtracting so a few seconds of jitter
                            // in the stored times do not change the step; for 10:00:07 and
                            // 10:15:03 the step is 900 seconds.
                            TimeSpan timeStep2 = arrThreeDates[2].AddSeconds(-arrThreeDates[2].Second)
                                - arrThreeDates[1].AddSeconds(-arrThreeDates[1].Second);

                            // Add the calculated time offsets to the last known date
                            for (int i = 3; i < depth - 1; i++) // exclude the first and last log entry
                            {
                                DateTime d = arrThreeDates[i - 1];

                                if (i % 2 != 0)
                                {
                                    // The added dates keep the seconds of the entry they are
                                    // derived from, since only the step is added.
                                    d = d.AddSeconds(timeStep1.TotalSeconds);
                                    arrThreeDates.Add(d);
                                }
                                else
                                {
                                    d = d.AddSeconds(timeStep2.TotalSeconds);
                                    arrThreeDates.Add(d);
                                }
                            }
                        }

                        // The loop above runs i from 3 to depth − 2, so the list now has depth − 1
                        // dates; for depth 10 that is 3 read plus 6 computed, labelled 1 to 9.
                        for (int i = 0; i < arrThreeDates.Count; i++)
                        {
                            cmbItemsList.Add(((i + 1).ToString(), arrThreeDates[i]));
                        }

                        // The last entry is read from the id depth − 1 before the newest one and
                        // labelled with depth itself, for example "10" for depth 10; its result
                        // becomes the method's result.
                        isOk = GetStandardLoggerDates(basicAddress, loggerType, fromLogId - depth + 1, 1, out List<DateTime> arrNewestDate);
                        if (isOk)
                        {
                            cmbItemsList.Add((depth.ToString(), arrNewestDate[0]));
                        }
                    }
                }

                return isOk;
            }
            else
            {
                // Logger types outside 2 to 7 get entries whose label and value are both the index
                // as text.
                for (uint i = 1; i <= depth; i++)
                {
                    cmbItemsList.Add((i.ToString(), i.ToString()));
                }

                return true;
            }
        }

        /// <summary>
        /// Reads register 348 for the given number of entries back from fromLogId and converts each
        /// value to a DateTime.
        /// </summary>
        private bool GetStandardLoggerDates(byte basicAddress, byte loggerType, uint fromLogId, byte numberOfEntriesToRead, out List<DateTime> dates)
        {
            dates = new List<DateTime>();

            GetLogIdPastAbs(basicAddress, loggerType, 348, fromLogId, numberOfEntriesToRead, out List<decimal> arrDecimals,
                out byte unitId, out bool outOfRange, out string errorMessage, out string stackTraceIfError);

            // The return value of the read is ignored; a short list or an out-of-range flag is
            // what marks the read as unusable.
            if (arrDecimals.Count != numberOfEntriesToRead || outOfRange == true) // if no entries are available
            {
                return false;
            }

            foreach (decimal decNo in arrDecimals)
            {
                // The decimal is turned into a date using its unit, and the result is cast to
                // DateTime.
                dates.Add((DateTime)clsUtils.GetRegisterValue(decNo, unitId, EnumRegisterType.IsDateTime));
            }

            return true;
        }

        /// <summary>
        /// Builds numbered date entries for a fixed logger: finds how many records hold data, reads
        /// the date of record 1, then steps back one year, month, day or hour per following entry.
        /// </summary>
        public bool GetFixedLoggerDates(byte basicAddress, byte loggerType, ushort fixedDepth, string dateStringFormat, bool useOnlyDate, out List<(string, object)> cmbItemsList, out string errorMessage, out string stackTraceIfError)
        {
            if (useOnlyDate)
            {
                dateStringFormat = "d";
            }

            errorMessage = "";
            stackTraceIfError = "";
            cmbItemsList = new List<(string, object)>();

            // A fixed depth of 0 gives false with an empty list, while a measured depth of 0 below
            // gives true with an empty list.
            if (fixedDepth == 0)
            {
                return false;
            }

            bool isOk;
            ushort depth;

            // The search range starts at 0, so a result of 0 means record 1 has no date.
            isOk = GetFixedLoggerDepth(basicAddress, loggerType, 0, fixedDepth, out depth, out errorMessage, out stackTraceIfError);
            if (!isOk)
            {
                return false;
            }

            if (depth == 0)
            {
                return true;
            }

            // By default, do not change years, months, days and hours
            int i = 0, j = 0, k = 0, m = 0;

            // Exactly one of i, j, k, m becomes −1 for the logger type, which sets the unit that
            // each following entry steps back by.
            switch (loggerType)
            {
                case 4:
                case 99:
                m = -1; // HourLog
                break;

                case 2:
                case 102:
                k = -1; // DayLog
                break;

                case 1:
                case 101:
                j = -1; // MonthLog
                break;

                case 0:
                case 100:
                i = -1; // YearLog
                break;

                default:
                // Logger types without a known step get entries whose label and value are both the
                // index as text, and no date is read.
                for (uint ii = 1; ii <= depth; ii++)
                {
                    cmbItemsList.Add((ii.ToString(), ii.ToString()));
                }

                return true;
            }

            isOk = GetFixedLoggerDates(basicAddress, loggerType, useOnlyDate, out DateTime latestDate);

            if (isOk)
            {
                cmbItemsList.Add((1.ToString(), latestDate));

                if (depth > 1)
                {
                    for (uint ii = 2; ii <= depth; ii++)
                    {
                        // The +10 and −10 seconds cancel out except near midnight: a 31st at
                        // 23:59:59 becomes the 1st at 00:00:09, one month back is again the 1st,
                        // and −10 seconds gives the last day of the previous month, so dates stay
                        // at month end instead of being clamped to a smaller day.
                        latestDate = latestDate.AddSeconds(10.0);
                        latestDate = latestDate.AddYears(i);
                        latestDate = latestDate.AddMonths(j);
                        latestDate = latestDate.AddDays(k);
                        latestDate = latestDate.AddHours(m);
                        latestDate = latestDate.AddSeconds(-10.0);
                        cmbItemsList.Add((ii.ToString(), latestDate));
                    }
                }
            }

            return isOk;
        }

        /// <summary>
        /// Reads record 1's date (register 1003) and time (register 1002) and combines them; on any
        /// failure it returns false and leaves the default date set at the start.
        /// </summary>
        private bool GetFixedLoggerDates(byte basicAddress, byte loggerType, bool useOnlyDate, out DateTime date)
        {
            date = new DateTime(2000, 1, 1, 0, 0, 0);

            bool isOk;
            List<decimal> listDates, listTimes;

            listTimes = new List<decimal>();
            listDates = new List<decimal>();
            byte unitId;
            string errorMessage;


            // The logger type is passed as the log id, so it is routed through the historical
            // read's dispatch, including the pressure log for 200.
            isOk = GetHistoricalData(basicAddress, loggerType, 1003, 1, 1, listDates, out unitId, out errorMessage);
            if (isOk && listDates.Count == 1)
            {
                if (useOnlyDate)
                {
                    for (int i = 0; i < listDates.Count; i++)
                    {
                        // Without a time read, the time is set to 23:59:59 in the same hhmmss
                        // layout as register 1002.
                        listTimes.Add(235959);
                    }
                }
                else
                {
                    isOk = GetHistoricalData(basicAddress, loggerType, 1002, 1, 1, listTimes, out unitId, out errorMessage);
                }
            }

            if (isOk && listTimes.Count == 1)
            {
                decimal aDate, aTime;
                aDate = listDates[0];
                aTime = listTimes[0];

                // A zero date means the record is empty and gives false.
                if (aDate != 0)
                {
                    int Year, Month, Day, Hour, Min, Sec;
                    // Decodes yymmdd and hhmmss numbers, for example a time of 130509 gives hour
                    // 13, minute 5 and second 9.
                    Year = 2000 + Convert.ToInt32(aDate) / 10000;
                    Month = Convert.ToInt32(aDate) % 10000 / 100;
                    Day = Convert.ToInt32(aDate) % 100;

                    Hour = Convert.ToInt32(aTime) / 10000;
                    Min = Convert.ToInt32(aTime) % 10000 / 100;
                    Sec = Convert.ToInt32(aTime) % 100;

                    try
                    {
                        // An invalid component, such as month 13, makes the DateTime constructor
                        // throw; the exception is swallowed and the method returns false.
                        date = new DateTime(Year, Month, Day, Hour, Min, Sec);
                        return true;
                    }
                    catch { }
                }
            }

            return false;
        }

        /// <summary>
        /// Binary search over record indexes for the last one whose date (register 1003) is
        /// non-zero, assuming records with data come before empty ones; it recurses until min
        /// equals max.
        /// </summary>
        public bool GetFixedLoggerDepth(byte basicAddress, byte loggerType, ushort min, ushort max, out ushort depth, out string errorMessage, out string stackTraceIfError)
        {
            depth = 0;
            errorMessage = "";
            stackTraceIfError = "";

            if (min == max)
            {
                depth = min;
                return true;
            }
            // The midpoint is always at least min + 1, which guarantees progress; for min 0 and
            // max 10 the probes are 5, then 7, then 6.
            ushort midPoint = (ushort)(min + Math.Max(1, (max - min) / 2));

            List<decimal> arrValues;
            byte unitId;

            arrValues = new List<decimal>();

            if (GetHistoricalData(basicAddress, loggerType, 1003, midPoint, 1, arrValues, out unitId, out errorMessage))
            {
                if (arrValues.Count > 0)
                {
                    // A zero date moves the upper bound below the midpoint, a non-zero date makes
                    // the midpoint the new lower bound; with all records empty the range shrinks
                    // to 0.
                    if (arrValues[0] == decimal.Zero)
                    {
                        max = (ushort)(midPoint - 1);
                        return GetFixedLoggerDepth(basicAddress, loggerType, min, max, out depth, out errorMessage, out stackTraceIfError);
                    }
                    else
                    {
                        min = midPoint;
                        return GetFixedLoggerDepth(basicAddress, loggerType, min, max, out depth, out errorMessage, out stackTraceIfError);
                    }
                }
            }

            // A failed read or an empty reply ends the search with false and depth 0.
            return false;
        }

        #endregion LogView related methods
    }
}
