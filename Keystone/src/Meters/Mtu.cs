/*
 * Wraps a module reached at a basic KMP address, offering an EEPROM write split into 64-byte
 * chunks, a data-logger reset, JSON and register-list reads, logger configuration and log
 * readouts, and the same file download commands as MCxx3Module. Most device operations open the
 * port, run one command through a helper or the general KMP commands, pass the Status to
 * HandleStatus and finish with InternalClose. Most bool methods catch exceptions and report
 * message and stack trace through out strings, while the void overloads run the same steps without
 * a catch. Parsing of raw reply bytes happens only in the register-list GetData, which splits one
 * byte list into separate registers.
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
    public class Mtu : KeystoneBaseModule
    {
        protected FileDownloadKmpCommands _fileDownloadKmp;
        protected JsonToKmpCommands _jsonToKmp;
        protected CompressedLoggerReadoutKmpCommands _logCommands;

        public Mtu(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.Two, Func<Type, ILog> type = null) :
                base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
            // Basic address 0x3F is set before the helpers are created; each helper receives this
            // same _kmpCommunication.
            _kmpCommunication.SetBasicAddress(0x3F);

            _fileDownloadKmp = new FileDownloadKmpCommands(_kmpCommunication);
            _jsonToKmp = new JsonToKmpCommands(_kmpCommunication);
            _logCommands = new CompressedLoggerReadoutKmpCommands(_kmpCommunication);
        }


        /// <summary>
        /// write the eeprom
        /// </summary>
        /// <param name="Password"></param>
        /// <param name="StartAddress"></param>
        /// <param name="EepromValues"></param>
        public void WriteEeprom(ushort Password, ushort StartAddress, List<byte> EepromValues)
        {
            Open();

            // The chunk count is the ceiling of Count/64: 130 bytes give 1 + 129/64 = 3 chunks,
            // written as 64 bytes at StartAddress, 64 at StartAddress+64 and the last 2 at
            // StartAddress+128. Exactly 64 bytes give one full chunk, and an empty list still
            // gives one pass with an empty range.
            int numOfIterations = (1 + ((EepromValues.Count - 1) / 64));
            // Length counts the bytes not yet written and chooses the branch on each pass.
            int Length = EepromValues.Count;

            for (int i = 0; i < numOfIterations; i++)
            {
                //1 to 63 bytes
                if (Length < 64)
                {
                    // The target address is cast to ushort, so StartAddress plus the chunk offset
                    // wraps around past 0xFFFF.
                    Status KMPstatus = _generalKmpCommands.WriteEeprom(Password, (ushort)(StartAddress + (i * 64)), EepromValues.GetRange(i * 64, Length));
                    HandleStatus("WriteEeprom", KMPstatus);

                }
                //64 and more
                else
                {
                    Status KMPstatus =
                        _generalKmpCommands.WriteEeprom(Password, (ushort)(StartAddress + (i * 64)), EepromValues.GetRange(i * 64, 64));
                    HandleStatus("WriteEeprom", KMPstatus);
                    // Only full chunks reduce Length; because of the ceiling above, the short
                    // branch can only run on the final pass.
                    Length -= 64;
                }
            }
            // The port stays open across all chunks and is closed once, after the last one.
            InternalClose();           
        }


        #region AccessMethods
        /// <summary>
        /// return the requested register
        /// </summary>
        /// <param name="registerId"></param>
        /// <param name="register"></param>
        public void GetRegister(MtuRegisters registerId, out KmpRegister register)
        {
            // The enum value is cast to ushort and used as the register id for the base read.
            base.GetRegister((ushort)registerId, out register);
        }


        /// <summary>
        /// resets the dataloggers of a module
        /// </summary>
        public bool ResetDataLogger(out string ErrorMessage, out string StackTraceIfError)
        {
            // A fixed payload is written through PutRegister with exponent 0 and value length
            // 0x00E8; the bytes are sent exactly as listed here and do not depend on any input.
            ushort exponent = 0;
            ushort valueLength = 0x00E8;
            List<byte> Value = new List<byte>();
            Value.Add(0x33);
            Value.Add(0x04);
            Value.Add((byte)0x00);
            Value.AddRange(new List<byte>() { 0x00, 0x00, 0x00, 0x00 });
            // The port is opened only after the payload is built; this method has no try, so
            // exceptions reach the caller instead of the error outputs.
            Open();
            Status KMPstatus = _generalKmpCommands.PutRegister(exponent, valueLength, Value);
            bool state = HandleStatus("ResetDataLogger", KMPstatus, out ErrorMessage, out StackTraceIfError);           
            InternalClose();
            return state;
        }
        #endregion
        /// <summary>
        /// returns the requested data from the device
        /// </summary>
        /// <param name="request"></param>
        /// <param name="answer"></param>
        /// <returns></returns>
        public bool GetData(string request, out string answer, out string ErrorMessage, out string StackTraceIfError)
        {
            // Same flow as the JSON GetData in MCxx3Module: preset answer, forward the request,
            // map the status, close on both paths.
            answer = "";
            bool state = false;

            try
            {

                Open();

                Status KMPstatus = _jsonToKmp.GetData(request, out answer);

                state = HandleStatus("GetData", KMPstatus, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;
        }


        /// <summary>
        /// get the configuration of a dataloggers
        /// </summary>
        /// <param name="LoggerType"></param>
        /// <param name="dueDateFormat1"></param>
        /// <param name="dueDate1"></param>
        /// <param name="dueDateFormat2"></param>
        /// <param name="dueDate2"></param>
        /// <param name="maxIntervalRecordsFormat"></param>
        /// <param name="maxIntervalRecords"></param>
        /// <param name="intervalFormat"></param>
        /// <param name="interval"></param>
        /// <param name="depth"></param>
        /// <param name="arrRegisterIds"></param>
        /// <param name="errorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetLogConfiguration(byte LoggerType, out byte dueDateFormat1, out ushort dueDate1, out byte dueDateFormat2, out ushort dueDate2, out byte maxIntervalRecordsFormat, out byte maxIntervalRecords, out byte intervalFormat, out byte interval, out ushort depth, out List<ushort> arrRegisterIds, out string errorMessage, out string StackTraceIfError)
        {
            // Every output is preset because the logger call may throw before assigning them, and
            // C# requires each out parameter to be set before the method returns.
            dueDateFormat1 = 00;
            dueDate1 = 0;
            dueDateFormat2 = 00;
            dueDate2 = 0;
            maxIntervalRecordsFormat = 00;
            maxIntervalRecords = 0;
            intervalFormat = 00;
            interval = 0;
            depth = 0;
            arrRegisterIds = new List<ushort>();
            bool state = false;

            try
            {
                Open();
                // The helper returns the due dates, interval settings, depth and register ids of
                // the logger chosen by LoggerType, all through out parameters.
                Status KMPstatus = _logCommands.GetLogConfiguration(LoggerType, out dueDateFormat1, out dueDate1, out dueDateFormat2, out dueDate2, out maxIntervalRecordsFormat, out maxIntervalRecords, out intervalFormat, out interval, out depth, out arrRegisterIds);
                state = HandleStatus("GetLogConfiguration", KMPstatus, out errorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;
        }


        /// <summary>
        /// returns the lastest logs from the logger
        /// </summary>
        /// <param name="loggerType"></param>
        /// <param name="arrRegisterIds"></param>
        /// <param name="fromLogID"></param>
        /// <param name="numberOfEntriesToRead"></param>
        /// <param name="arrArrRegisters"></param>
        /// <param name="firstLogIDInResponse"></param>
        /// <param name="latestLogIDInLogger"></param>
        /// <param name="info"></param>
        /// <param name="errorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetLogIdPastAbs(byte loggerType, List<ushort> arrRegisterIds, uint fromLogID, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out string errorMessage, out string StackTraceIfError)
        {
            // The outputs are preset so the exception path still returns defined values.
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = latestLogIDInLogger = info = 0;
            bool state = false;
            try
            {
                Open();
                // This readout starts from the log id fromLogID, while GetLogLastEntryPastAbs
                // below starts from logEntryOffset; everything else is the same.
                Status KMPstatus = _logCommands.GetLogIdPastAbs(loggerType, arrRegisterIds, fromLogID, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
                state = HandleStatus("GetLogIdPastAbs", KMPstatus, out errorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;
            
        }


        /// <summary>
        /// get the logs from a dataloggers
        /// </summary>
        /// <param name="loggerType"></param>
        /// <param name="arrRegisterIds"></param>
        /// <param name="logEntryOffset"></param>
        /// <param name="numberOfEntriesToRead"></param>
        /// <param name="arrArrRegisters"></param>
        /// <param name="firstLogIDInResponse"></param>
        /// <param name="latestLogIDInLogger"></param>
        /// <param name="info"></param>
        /// <param name="errorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetLogLastEntryPastAbs(byte loggerType, List<ushort> arrRegisterIds, ushort logEntryOffset, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out string errorMessage, out string StackTraceIfError)
        {
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;
            bool state = false;

            try
            {
                Open();
                // Same flow as GetLogIdPastAbs, with the starting point given by logEntryOffset
                // instead of a log id.
                Status KMPstatus = _logCommands.GetLogLastEntryPastAbs(loggerType, arrRegisterIds, logEntryOffset, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
                state = HandleStatus("GetLogLastEntryPastAbs", KMPstatus, out errorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;
        }


        /// <summary>
        /// get the defined data from the device, overloads the basic class
        /// </summary>
        /// <param name="arrRegisterIds"></param>
        /// <param name="arrRegisters"></param>
        /// <param name="errorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetData(List<ushort> arrRegisterIds, out List<KmpRegister> arrRegisters, out string errorMessage, out string StackTraceIfError)
        {
            bool state = false;
            arrRegisters = new List<KmpRegister>();
            try
            {
                Open();
                List<byte> registers = new List<byte>();
                // The helper fills the passed-in registers list with the raw reply bytes for all
                // requested ids.
                Status KmpStatus = _generalKmpCommands.GetRegister(arrRegisterIds, registers);
                state = HandleStatus("GetData", KmpStatus, out errorMessage, out StackTraceIfError);
                // Parsing runs only when HandleStatus reports success; otherwise arrRegisters
                // stays empty.
                if (state)
                {
                    //seperates the received registers
                    for (int i = 0; i < registers.Count;)
                    {
                        // Each record is treated as 5 bytes plus its value bytes: with two 4-byte
                        // values the records start at 0 and 9, and the loop ends at 18.
                        KmpRegister register = registers.ToRegister(i);
                        arrRegisters.Add(register);
                        i += 5 + register.RegisterValue.Count;
                    }
                }
                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;
        }
        #region File Commands
        /// <summary>
        /// test if device is ready for a download
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="partyId"></param>
        /// <param name="filetype"></param>
        /// <param name="fileSize"></param>
        /// <param name="blockSize"></param>
        /// <param name="statusFilePrepareDownload"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        public bool FilePrepareDownload(uint sessionId, uint partyId, byte filetype, uint fileSize, ushort blockSize, out byte statusFilePrepareDownload, out string ErrorMessage, out string StackTraceIfError)
        {
            bool state = false;


            try
            {

                Open();
                Status status = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
                state = HandleStatus("FilePrepareDownload", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                // Closes the port on the exception path as well, then stores 0xFF because the
                // command may not have assigned the status byte.
                InternalClose();
                
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFilePrepareDownload = 0xFF;

                return false;
            }

            return state;
        }


        /// <summary>
        /// test if device is ready for a download
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="partyId"></param>
        /// <param name="filetype"></param>
        /// <param name="fileSize"></param>
        /// <param name="blockSize"></param>
        /// <param name="statusFilePrepareDownload"></param>
        public void FilePrepareDownload(uint sessionId, uint partyId, byte filetype, uint fileSize, ushort blockSize, out byte statusFilePrepareDownload)
        {

            // Same steps as the bool overload, without catching exceptions.
            Open();
            Status status = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
            HandleStatus("FilePrepareDownload", status);
            InternalClose();
        }


        /// <summary>
        /// send filedata to device
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="blockId"></param>
        /// <param name="filedata"></param>
        /// <param name="statusFileWrite"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        public bool FileWrite(uint sessionId, ushort blockId, List<byte> filedata, out byte statusFileWrite, out string ErrorMessage, out string StackTraceIfError)
        {
            bool state = false;


            try
            {
                Open();
                Status status = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
                state = HandleStatus("FileWrite", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                InternalClose();
                // As in MCxx3Module, only FileWrite waits 100 ms after closing on an exception
                // before it returns false.
                System.Threading.Thread.Sleep(100);
                
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileWrite = 0xFF;

                return false;
            }

            return state;

        }


        /// <summary>
        /// send filedata to device
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="blockId"></param>
        /// <param name="filedata"></param>
        /// <param name="statusFileWrite"></param>
        public void FileWrite(uint sessionId, ushort blockId, List<byte> filedata, out byte statusFileWrite)
        {

            // Same steps as the bool FileWrite, without error outputs.
            Open();
            Status status = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
            HandleStatus("FileWrite", status);
            InternalClose();
        }


        /// <summary>
        /// test if all data is send to the device
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="missingBlocks"></param>
        /// <param name="statusVerifyData"></param>
        /// <param name="totalMissing"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool VerifyData(uint sessionId, List<ushort> missingBlocks, out byte statusVerifyData, out ushort totalMissing, out string ErrorMessage, out string StackTraceIfError)
        {
            bool state = false;


            try
            {

                Open();
                Status status = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
                state = HandleStatus("VerifyData", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                InternalClose();

                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusVerifyData = 0xFF;
                // 0xFFFF fills totalMissing on the exception path because the command may not have
                // assigned it.
                totalMissing = 0xFFFF;

                return false;
            }

            return state;
        }


        /// <summary>
        /// test if all data is send to the device
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="missingBlocks"></param>
        /// <param name="statusVerifyData"></param>
        /// <param name="totalMissing"></param>
        public void VerifyData(uint sessionId, List<ushort> missingBlocks, out byte statusVerifyData, out ushort totalMissing)
        {

            Open();
            Status status = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
            HandleStatus("VerifyData", status);
            InternalClose();
        }


        /// <summary>
        /// programs the data into the device
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="partyId"></param>
        /// <param name="filetype"></param>
        /// <param name="statusFileExecute"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool FileExecute(uint sessionId, uint partyId, byte filetype, out byte statusFileExecute, out string ErrorMessage, out string StackTraceIfError)
        {
            bool state = false;


            try
            {

                Open();
                // An empty list is passed as the extra data argument, as in MCxx3Module.
                Status status = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
                state = HandleStatus("FileExecute", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                InternalClose();

                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileExecute = 0xFF;

                return false;
            }

            return state;
        }


        /// <summary>
        /// programs the data into the device
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="partyId"></param>
        /// <param name="filetype"></param>
        /// <param name="statusFileExecute"></param>
        public void FileExecute(uint sessionId, uint partyId, byte filetype, out byte statusFileExecute)
        {
            Open();
            Status status = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
            HandleStatus("FileExecute", status);
            InternalClose();
        }


        /// <summary>
        /// abortion of the download by the pc
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="statusFileDownloadAbort"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool FileDownloadAbort(uint sessionId, out byte statusFileDownloadAbort, out string ErrorMessage, out string StackTraceIfError)
        {
            bool state = false;


            try
            {
                Open();
                // Ends the session named by sessionId; the reply code goes into
                // statusFileDownloadAbort.
                Status status = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
                state = HandleStatus("FileDownloadAbort", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                InternalClose();
                
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileDownloadAbort = 0xFF;

                return false;
            }

            return state;

        }


        /// <summary>
        /// abortion of the download by the pc
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="statusFileDownloadAbort"></param>
        public void FileDownloadAbort(uint sessionId, out byte statusFileDownloadAbort)
        {
            // Same steps as the bool overload, without catching exceptions.
            Open();
            Status status = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
            HandleStatus("FileDownloadAbort", status);
            InternalClose();
        }

        #endregion
    }
}
