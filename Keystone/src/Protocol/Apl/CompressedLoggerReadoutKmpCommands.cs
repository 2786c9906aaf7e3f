using System;
using System.Collections.Generic;
using System.Linq;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;

namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// Apl layer commands for compressed readout sent by the DC to the MTU
    /// </summary>
    public class CompressedLoggerReadoutKmpCommands
    {
        private ICommunication _kmpCommunication;
        private static readonly ILog Logger = LogManager.GetLog(typeof(CompressedLoggerReadoutKmpCommands));
        /// <summary>
        /// Creates an instance of the CompressedLoggerReadoutKmpCommands to access the Apl commands
        /// </summary>
        /// <param name="communication">Communication instance to send data to the MTU on</param>
        public CompressedLoggerReadoutKmpCommands(ICommunication communication)
        {
            _kmpCommunication = communication;
        }
        #region Compressed logger readout layer
        //COMMAND 0x28
        /// <summary>
        /// Gets the readout configuration from an MTU
        /// </summary>
        /// <param name="loggerType">Which logger to get the configuration from</param>
        /// <param name="dueDateFormat1">The format of the first due date</param>
        /// <param name="dueDate1">The first due date</param>
        /// <param name="dueDateFormat2">The format of the second due date</param>
        /// <param name="dueDate2">The second due date</param>
        /// <param name="maxIntervalRecordsFormat">The format of the maximum interval records</param>
        /// <param name="maxIntervalRecords">The maximum interval records</param>
        /// <param name="intervalFormat">The format of the interval</param>
        /// <param name="interval">The interval</param>
        /// <param name="depth">The depth of the readout configuration</param>
        /// <param name="arrRegisterIds">The array of register id configured for this logger</param>
        /// <returns>Status of the data link and apl layer</returns>
        public Status GetLogConfiguration(byte loggerType, out byte dueDateFormat1, out ushort dueDate1,
            out byte dueDateFormat2, out ushort dueDate2, out byte maxIntervalRecordsFormat, out byte maxIntervalRecords,
            out byte intervalFormat, out byte interval, out ushort depth, out List<ushort> arrRegisterIds)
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
            arrRegisterIds = new List<ushort>();

            // Every output is zeroed first so a non-Ack status returns defaults; parsing below
            // only runs on Ack.
            AplFrame outgoing = new AplFrame(Command.GetLogConfiguration);
            outgoing.AddParameter(loggerType);
            AplFrame resp = _kmpCommunication.GetData(outgoing);


            if (resp.Status == Status.Ack)
            {
                if (resp.Command != Command.GetLogConfiguration) throw new KeystoneException("GetLogConfigurationID error");
                // Fixed header is 14 bytes: logger type, two format+ushort due dates, max records
                // format and value, interval format and value, ushort depth and the register count
                // at 13.
                if (resp.Parameters.Count < 14) throw new ArgumentOutOfRangeException("arrAnswer too short");
                if (resp.Parameters[0] != loggerType) throw new KeystoneException("LoggerType error");

                dueDateFormat1 = resp.Parameters[1];
                // Multi-byte fields are big-endian, so bytes 0x01,0x2C at index 2 give 300.
                dueDate1 = resp.Parameters.ToUShort(2, true);
                dueDateFormat2 = resp.Parameters[4];
                dueDate2 = resp.Parameters.ToUShort(5, true);

                maxIntervalRecordsFormat = resp.Parameters[7];
                maxIntervalRecords = resp.Parameters[8];
                intervalFormat = resp.Parameters[9];
                interval = resp.Parameters[10];
                depth = resp.Parameters.ToUShort(11, true);
                var regNdx = resp.Parameters[13];
                // Register ids fill the rest of the frame two bytes each; an odd trailing byte
                // makes ToUShort throw because GetRange runs past the end.
                for (int i = 14; i < resp.Parameters.Count; i += 2)
                {
                    arrRegisterIds.Add(resp.Parameters.ToUShort(i, true));
                }
                // The count byte at index 13 must match the number of ids parsed, so a frame with
                // extra or missing id bytes is rejected here.
                if (regNdx != arrRegisterIds.Count) throw new KeystoneException("NoOfRegisters error");
            }
            return resp.Status;
        }
        //COMMAND 0x2B
        /// <summary>
        /// Gets the readout given the logger type and register Ids as several entries from the given startIndex
        /// </summary>
        /// <param name="loggerType">Which logger to get the readout from</param>
        /// <param name="arrRegisterIds">Array of register Ids to get the readout for</param>
        /// <param name="fromLogID">LogId to start with, 0 means latest record</param>
        /// <param name="numberOfEntriesToRead">How many log entries are to be read</param>
        /// <param name="arrArrRegisters">Registers of data</param>
        /// <param name="firstLogIDInResponse">LogId of the first entry returned</param>
        /// <param name="latestLogIDInLogger">LogId of the last entry</param>
        /// <param name="info">Status response code in the command</param>
        /// <returns>Status of the data link and apl layer</returns>
        public Status GetLogIdPastAbs(byte loggerType, List<ushort> arrRegisterIds, uint fromLogID, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info)
        {
            firstLogIDInResponse = (latestLogIDInLogger = (uint)0);
            arrArrRegisters = new List<List<KmpRegister>>();
            info = 0;
            AplFrame outgoing = new AplFrame(Command.GetLogIdPastsAbs);

            outgoing.AddParameter(loggerType);
            outgoing.AddParameter(fromLogID);
            outgoing.AddParameter(numberOfEntriesToRead);
            // The id count is sent as one byte, so more than 255 ids would wrap; the ids
            // themselves follow as the list.
            outgoing.AddParameter((byte)arrRegisterIds.Count());
            outgoing.AddParameter(arrRegisterIds);
            AplFrame resp = _kmpCommunication.GetData(outgoing);
            if (resp.Status == Status.Ack)
            {
                if (resp.Command != Command.GetLogIdPastsAbs) throw new KeystoneException("GetLogIdPastsAbs error");
                // Header is 14 bytes: logger type, a ushort at 1, register count at 3, first log
                // id at 4, latest log id at 8 and info at 12.
                if (resp.Parameters.Count < 14) throw new ArgumentOutOfRangeException("arrAnswer too short");
                if (resp.Parameters[0] != loggerType) throw new KeystoneException("LoggerType error");

                ushort logId = resp.Parameters.ToUShort(1, true);
                Byte regCount = resp.Parameters[3];
                firstLogIDInResponse = resp.Parameters.ToUInt(4, true);
                latestLogIDInLogger = resp.Parameters.ToUInt(8, true);
                info = resp.Parameters.ToUShort(12, true);
                int dataStart = 14;
                int regArrayIndex = 0;
                //build the array of arrays of registers to return to the callee, begin with header info
                while (dataStart < resp.Parameters.Count && regArrayIndex < regCount)
                {
                    KmpRegister tempReg = resp.Parameters.ToRegister(dataStart);
                    arrArrRegisters.Add(new List<KmpRegister>());
                    arrArrRegisters[regArrayIndex].Add(tempReg);
                    dataStart += 5 + tempReg.Length;
                    regArrayIndex++;
                }
                regArrayIndex = 0;//start at the first register
                //now build the array of arrays of registrers with global data
                while (dataStart < resp.Parameters.Count)
                {
                    // If regCount is zero or the header pass ended early, this index has no list
                    // and throws.
                    KmpRegister tempReg = resp.Parameters.ToRegister(dataStart, arrArrRegisters[regArrayIndex][0].Length, arrArrRegisters[regArrayIndex][0].RegisterId, arrArrRegisters[regArrayIndex][0].Unit, arrArrRegisters[regArrayIndex][0].SignExponent);
                    arrArrRegisters[regArrayIndex].Add(tempReg);
                    dataStart += tempReg.Length;
                    regArrayIndex++;
                    if (regArrayIndex >= regCount) regArrayIndex = 0;//continue with the next reading
                }
                // Registers must come back in the same count and order as requested; the first
                // entry of each list holds the id used for the check.
                if (arrArrRegisters.Count != arrRegisterIds.Count) throw new KeystoneException("returnedRegisterIds.Count error");
                for (int i = 0; i < arrRegisterIds.Count; i++)
                    if (arrRegisterIds[i] != arrArrRegisters[i][0].RegisterId) throw new KeystoneException("arrRegisterIds[" + i.ToString() + "] != returnedRegisterIds[" + i.ToString() + "] error");
            }
            return resp.Status;
        }

        /// <summary>
        /// Same usage as Get LogIdPastAbs but counts from the current latest record given by an offset
        /// </summary>
        /// <param name="loggerType"></param>
        /// <param name="arrRegisterIds"></param>
        /// <param name="logEntryOffset"></param>
        /// <param name="numberOfEntriesToRead"></param>
        /// <param name="arrArrRegisters"></param>
        /// <param name="firstLogIDInResponse"></param>
        /// <param name="latestLogIDInLogger"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status GetLogLastEntryPastAbs(byte loggerType, List<ushort> arrRegisterIds, ushort logEntryOffset, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info)
        {
            // Outputs default to zero and an empty list so a non-Ack return leaves nothing
            // half-filled.
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;
            AplFrame outgoing = new AplFrame(Command.GetLogLastEntryPastAbs);
            outgoing.AddParameter(loggerType);
            // Unlike GetLogIdPastAbs this sends a 2-byte offset from the latest record instead of
            // a 4-byte log id; the response layout is identical.
            outgoing.AddParameter(logEntryOffset);
            outgoing.AddParameter(numberOfEntriesToRead);
            outgoing.AddParameter((byte)arrRegisterIds.Count());
            outgoing.AddParameter(arrRegisterIds);
            AplFrame resp = _kmpCommunication.GetData(outgoing);
            if (resp.Status == Status.Ack)
            {
                if (resp.Command != Command.GetLogLastEntryPastAbs) throw new KeystoneException("GetLogLastEntryPastAbs error");
                if (resp.Parameters.Count < 14) throw new ArgumentOutOfRangeException("arrAnswer too short");
                if (resp.Parameters[0] != loggerType) throw new KeystoneException("LoggerType error");

                ushort logId = resp.Parameters.ToUShort(1, true);
                byte regCount = resp.Parameters[3];
                firstLogIDInResponse = resp.Parameters.ToUInt(4, true);
                latestLogIDInLogger = resp.Parameters.ToUInt(8, true);
                info = resp.Parameters.ToUShort(12, true);
                int dataStart = 14;
                int regArrayIndex = 0;
                //build the array of arrays of registers to return to the callee, begin with header info
                while (dataStart < resp.Parameters.Count && regArrayIndex < regCount)
                {
                    KmpRegister tempReg = resp.Parameters.ToRegister(dataStart);
                    arrArrRegisters.Add(new List<KmpRegister>());
                    arrArrRegisters[regArrayIndex].Add(tempReg);
                    dataStart += 5 + tempReg.Length;
                    regArrayIndex++;
                }
                regArrayIndex = 0;//start at the first register
                //now build the array of arrays of registers with global data
                while (dataStart < resp.Parameters.Count)
                {
                    KmpRegister tempReg = resp.Parameters.ToRegister(dataStart, arrArrRegisters[regArrayIndex][0].Length, arrArrRegisters[regArrayIndex][0].RegisterId, arrArrRegisters[regArrayIndex][0].Unit, arrArrRegisters[regArrayIndex][0].SignExponent);
                    arrArrRegisters[regArrayIndex].Add(tempReg);
                    dataStart += tempReg.Length;
                    regArrayIndex++;
                    if (regArrayIndex >= regCount) regArrayIndex = 0;//continue with the next reading
                }
                // Count and order must match the request, checked against the first entry of each
                // list.
                if (arrArrRegisters.Count != arrRegisterIds.Count) throw new KeystoneException("returnedRegisterIds.Count error");
                for (int i = 0; i < arrRegisterIds.Count; i++)
                    if (arrRegisterIds[i] != arrArrRegisters[i][0].RegisterId) throw new KeystoneException("arrRegisterIds[" + i.ToString() + "] != returnedRegisterIds[" + i.ToString() + "] error");
            }
            return resp.Status;
        }

        #endregion
        #region Histogram
        //COMMAND 0x24
        /// <summary>
        /// Gets the histogram values of the given indexes
        /// </summary>
        /// <param name="histID">Histogram number to get values from</param>
        /// <param name="firstIntervalIndex">First index in the histogram</param>
        /// <param name="numberOfIntervals">Number of intervals to get</param>
        /// <param name="profile">Number of expected intervals in a histogram</param>
        /// <param name="status">Status of the histogram</param>
        /// <param name="startTime">Start time of the histogram</param>
        /// <param name="lastUpdateTime">Last time the histogram values got updated</param>
        /// <param name="histogramValues">Count of intervals in histogram</param>
        /// <returns>Status from the Apl layer</returns>

        public Status GetHistogramValues(byte histID, byte firstIntervalIndex, byte numberOfIntervals,
            out byte profile, out byte status, out uint startTime, out uint lastUpdateTime,
            out List<KmpRegister> histogramValues)
        {
            profile = 0;
            status = 0;
            startTime = 0;
            lastUpdateTime = 0;

            histogramValues = new List<KmpRegister>();

            AplFrame outgoing = new AplFrame(Command.GetHistogramValues);
            outgoing.AddParameter(histID);
            outgoing.AddParameter(firstIntervalIndex);
            outgoing.AddParameter(numberOfIntervals);
            AplFrame resp = _kmpCommunication.GetData(outgoing);

            if (resp.Status == Status.Ack)
            {
                if (resp.Command != Command.GetHistogramValues) throw new KeystoneException("GetHistogramValues error");
                // Header is 12 bytes: profile, status, 4-byte start time, 4-byte last update time,
                // then the unit and sign/exponent shared by all values.
                if (resp.Parameters.Count < 12) throw new ArgumentOutOfRangeException("arrAnswer too short");

                profile = resp.Parameters[0];
                status = resp.Parameters[1];
                startTime = resp.Parameters.ToUInt(2, true);
                lastUpdateTime = resp.Parameters.ToUInt(6, true);
                byte unit = resp.Parameters[10];
                byte signExponent = resp.Parameters[11];
                int startIndex = 12;
                ushort registerId = 0;
                // Every value is 4 bytes with id 0; trailing bytes short of a whole value are
                // dropped.
                while (startIndex + 4 <= resp.Parameters.Count)
                {
                    KmpRegister reg = resp.Parameters.ToRegister(startIndex, 4, registerId,
                        unit, signExponent);
                    histogramValues.Add(reg);
                    startIndex += 4;
                }
            }
            return resp.Status;
        }
        //COMMAND 0x25
        /// <summary>
        /// Gets the histogram limits of the given histogram
        /// </summary>
        /// <param name="histID">Histogram number to get limits from</param>
        /// <param name="firstIntervalIndex">First index in the histogram</param>
        /// <param name="numberOfIntervals">Number of intervals to get</param>
        /// <param name="profile">Number of expected intervals in a histogram</param>
        /// <param name="status">Status of the histogram</param>
        /// <param name="histogramLimits">Limit values (4 8 bit bytes) that classifies the histogram limits</param>
        /// <returns>Status from the Apl layer</returns>
        public Status GetHistogramLimits(byte histID, byte firstIntervalIndex, byte numberOfIntervals,
            out byte profile, out byte status, out List<KmpRegister> histogramLimits)
        {
            status = profile = 0;
            histogramLimits = new List<KmpRegister>();
            AplFrame outgoing = new AplFrame(Command.GetHistogramLimits);
            outgoing.AddParameter(histID);
            outgoing.AddParameter(firstIntervalIndex);
            outgoing.AddParameter(numberOfIntervals);
            AplFrame resp = _kmpCommunication.GetData(outgoing);

            if (resp.Status == Status.Ack)
            {
                if (resp.Command != Command.GetHistogramLimits) throw new KeystoneException("GetHistogramLimits error");
                // Header is profile, status, unit and sign/exponent; limits then follow as 4-byte
                // values with id 0.
                if (resp.Parameters.Count < 4) throw new ArgumentOutOfRangeException("arrAnswer too short");

                profile = resp.Parameters[0];
                status = resp.Parameters[1];
                byte unit = resp.Parameters[2];
                byte signExponent = resp.Parameters[3];
                int startIndex = 4;
                ushort registerId = 0;
                while (startIndex + 4 <= resp.Parameters.Count)
                {
                    KmpRegister reg = resp.Parameters.ToRegister(startIndex, 4, registerId, unit, signExponent);
                    histogramLimits.Add(reg);
                    startIndex += 4;
                }
            }
            return resp.Status;
        }
        //COMMAND 0x26
        /// <summary>
        /// Clears all the counts in the histogram given
        /// </summary>
        /// <param name="histID">Histogram number</param>
        /// <returns>Status from the Apl layer</returns>
        public Status ClrHistogram(byte histID)
        {
            AplFrame outgoing = new AplFrame(Command.ClrHistogram);
            outgoing.AddParameter(histID);
            AplFrame resp = _kmpCommunication.GetData(outgoing);
            return resp.Status;
        }
        #endregion
        #region HideLoggers
        //COMMAND 0x29
        /// <summary>
        /// Sets the hide loggers option in an mtu
        /// </summary>
        /// <remarks>Sync workflow after execution</remarks>
        /// <param name="hideLoggers">0x00 FALSE, 0x01 TRUE</param>
        /// <param name="statusByte">A coded response containing the status of the commands which was previous to this one</param>
        /// <returns>Status from the Apl layer</returns>
        public Status SetHideLoggers(byte hideLoggers, out byte statusByte)
        {
            // Left at 0xFF unless an Ack with a matching echo arrives, so callers can tell a
            // missing answer from a real status.
            statusByte = 0xFF;  // 0xFF signals no ok answer
            AplFrame outgoing = new AplFrame(Command.SetHideLoggers);
            outgoing.AddParameter(hideLoggers);
            AplFrame resp = _kmpCommunication.GetData(outgoing);

            if (resp.Status == Status.Ack)
            {
                if (resp.Command != Command.SetHideLoggers) throw new KeystoneException("SetHideLoggers error");
                if (resp.Parameters.Count < 2) throw new ArgumentOutOfRangeException("arrAnswer too short");
                byte returnedHideLoggers = resp.Parameters[0];
                // The device echoes the requested value first; a different echo is treated as an
                // error even on Ack.
                if (returnedHideLoggers != hideLoggers) throw new KeystoneException("SetHideLoggers error2");
                statusByte = resp.Parameters[1];
            }
            return resp.Status;
        }
    }
    #endregion
}
