/*
 * Drives a device through KMP command helpers that all share the base class's communication
 * object. Each public method opens the port, sends one command and checks the returned Status
 * through HandleStatus. It then closes the port, so no connection stays open between calls. The
 * commands cover EEPROM page writes, register reads and writes, JSON requests, logger readouts and
 * the steps of a file download. The file-download operations come in pairs. The bool form catches
 * every exception, closes the port and hands back the message and stack trace, while the void form
 * reports only through HandleStatus. A file download is therefore a series of separate calls, each
 * opening and closing the port on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Registers;
using Keystone.Ports;
using Keystone.Utilities.Log;

namespace Keystone.Meters
{
    public class MidenoValve : KeystoneBaseModule
    {
        #region Protected Fields

        /// <summary>
        /// Handles the file-download commands. It is built on the same _kmpCommunication as the
        /// other helpers, so it uses whatever address the constructor set.
        /// </summary>
        protected FileDownloadKmpCommands _fileDownloadKmp;

        protected JsonToKmpCommands _jsonToKmp;

        protected CompressedLoggerReadoutKmpCommands _logCommands;

        #endregion Protected Fields

        #region Public Constructors

        /// <summary>
        /// The base constructor runs first and creates _kmpCommunication. The body can therefore
        /// set its address and then build the three helpers on top of it.
        /// </summary>
        public MidenoValve(string port, int BaudRate, uint Retries, int timeout,
            INativeSerial nativeSerial,
            StopBits stopbits = StopBits.StopBits_1,
            Func<Type, ILog> type = null)
            : base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
            // The address is set before any helper is created, so every command sent through these
            // helpers goes out on an object already configured with it.
            this._kmpCommunication.SetBasicAddress(63);

            this._fileDownloadKmp = new FileDownloadKmpCommands(this._kmpCommunication);
            this._jsonToKmp = new JsonToKmpCommands(this._kmpCommunication);
            this._logCommands = new CompressedLoggerReadoutKmpCommands(this._kmpCommunication);
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Splits the bytes into 64-byte pages written at consecutive addresses. An exception from
        /// Open propagates without InternalClose being reached. Once the port is open, the finally
        /// closes it even if a page write throws.
        /// </summary>
        public void WriteEeprom(ushort Password, ushort StartAddress, List<byte> EepromValues)
        {
            Open();

            try
            {
            // This is a ceiling division by 64. For 130 bytes, 1 + 129/64 = 3 pages of 64, 64 and
            // 2 bytes, written at StartAddress, +64 and +128. For 128 bytes, 1 + 127/64 = 2 full
            // pages, so the else branch is never reached. For an empty list, C# truncates -1/64 to
            // 0, giving one page.
            int PageCount = 1 + (EepromValues.Count - 1) / 64;
            // The bytes still to be written. Each full page takes 64 off it, and whatever is left
            // becomes the length of the last, shorter page.
            int bytesLeft = EepromValues.Count;
            for (int i = 0; i < PageCount; i++)
            {
                // Every page but the last is full. The last page is full only when the count is an
                // exact multiple of 64.
                if (bytesLeft >= 64)
                {
                    Status status = _generalKmpCommands.WriteEeprom(Password,
                        (ushort) (StartAddress + i*64),
                        EepromValues.GetRange(i*64, 64));
                    // This overload of HandleStatus returns nothing, so errors are reported only
                    // through whatever it does itself. If it throws, the pages after this one are
                    // not written.
                    HandleStatus("WriteEeprom", status);

                    // This keeps the remainder in step with the offset i*64, so the else branch
                    // reads exactly the leftover bytes from i*64.
                    bytesLeft -= 64;
                }
                else
                {
                    // With an empty list, bytesLeft is 0 here, so this sends a single zero-length
                    // write to StartAddress.
                    Status status = _generalKmpCommands.WriteEeprom(Password,
                        (ushort) (StartAddress + i*64),
                        EepromValues.GetRange(i*64, bytesLeft));
                    HandleStatus("WriteEeprom", status);
                }
            }

            }
            finally
            {
                InternalClose();
            }
        }

        /// <summary>
        /// Casts the enum to its ushort register number and forwards to the base overload, so the
        /// lookup and any port handling are the base class's.
        /// </summary>
        public void GetRegister(MidenoValveRegisters registerId, out KmpRegister register)
        {
            base.GetRegister((ushort)registerId, out register);
        }

        /// <summary>
        /// Writes a fixed 7-byte value to register 0x00E8 with password 0, and the result comes
        /// from HandleStatus. Open sits outside the try, so a failure to open propagates as an
        /// exception rather than a false return.
        /// </summary>
        public bool ResetDataLogger(out string ErrorMessage, out string StackTraceIfError)
        {
             ushort Password = 0;
             ushort RegisterId = 0x00E8;

            List<byte> RegisterValue = new List<byte>();
            RegisterValue.Add(0x33);
            RegisterValue.Add(0x04);
            RegisterValue.Add(0x00);

            // The value is three fixed bytes followed by four zero bytes, 7 in total.
            RegisterValue.AddRange(new List<byte>() { 0x00, 0x00, 0x00, 0x00 });

            bool retVal;
            Open();
            try
            {
                Status status = _generalKmpCommands.PutRegister(Password, RegisterId, RegisterValue);
                retVal = HandleStatus("ResetDataLogger", status, out ErrorMessage, out StackTraceIfError);
            }
            finally
            {
                // The finally closes the port whether PutRegister or HandleStatus throws, but
                // unlike GetData the exception still reaches the caller.
                InternalClose();
            }

            return retVal;
        }

        /// <summary>
        /// Passes the request string to the JSON helper and returns its answer text. answer is set
        /// to "" first so the early return from the catch still leaves it assigned.
        /// </summary>
        public bool GetData(string request, out string answer, out string ErrorMessage, out string StackTraceIfError)
        {
            answer = "";
            bool retVal = false;

            try
            {
                this.Open();
                Status status = _jsonToKmp.GetData(request, out answer);

                retVal = this.HandleStatus("GetData", status, out ErrorMessage, out StackTraceIfError);

                // The close appears on both paths because there is no finally. The success path
                // closes here, and the catch closes before returning false.
                this.InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Reads one logger's configuration through the logger helper. Every output is given a zero
        /// or empty default before the try, because the catch returns early and C# requires all out
        /// parameters to be assigned on every return path.
        /// </summary>
        public bool GetLogConfiguration(
            byte LoggerType,
            out byte dueDateFormat1,
            out ushort dueDate1,
            out byte dueDateFormat2,
            out ushort dueDate2,
            out byte maxIntervalRecordsFormat,
            out byte maxIntervalRecords,
            out byte intervalFormat,
            out byte interval,
            out ushort depth,
            out List<ushort> arrRegisterIds,
            out string errorMessage,
            out string StackTraceIfError)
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

            bool retVal = false;

            try
            {
                this.Open();
                Status status = _logCommands.GetLogConfiguration(
                        LoggerType,
                        out dueDateFormat1,
                        out dueDate1,
                        out dueDateFormat2,
                        out dueDate2,
                        out maxIntervalRecordsFormat,
                        out maxIntervalRecords,
                        out intervalFormat,
                        out interval,
                        out depth,
                        out arrRegisterIds);

                retVal = this.HandleStatus("GetLogConfiguration", status, out errorMessage, out StackTraceIfError);

                this.InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Reads up to numberOfEntriesToRead entries for the listed registers, starting from log ID
        /// fromLogID. The outer list in arrArrRegisters is returned as the helper fills it. An
        /// exception gives false with the defaults set above, unless the helper had already
        /// assigned them.
        /// </summary>
        public bool GetLogIdPastAbs(
           byte loggerType,
           List<ushort> arrRegisterIds,
           uint fromLogID,
           ushort numberOfEntriesToRead,
           out List<List<KmpRegister>> arrArrRegisters,
           out uint firstLogIDInResponse,
           out uint latestLogIDInLogger,
           out ushort info,
           out string errorMessage,
            out string StackTraceIfError)
        {
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;

            bool retVal = false;

            try
            {
                this.Open();
                Status status = _logCommands.GetLogIdPastAbs(
                    loggerType,
                    arrRegisterIds,
                    fromLogID,
                    numberOfEntriesToRead,
                    out arrArrRegisters,
                    out firstLogIDInResponse,
                    out latestLogIDInLogger,
                    out info);

                retVal = this.HandleStatus("GetLogIdPastAbs", status, out errorMessage, out StackTraceIfError);

                this.InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Works like GetLogIdPastAbs but positions the read with logEntryOffset instead of an
        /// absolute log ID. It has the same defaults and the same exception-to-false handling.
        /// </summary>
        public bool GetLogLastEntryPastAbs(
           byte loggerType,
           List<ushort> arrRegisterIds,
           ushort logEntryOffset,
           ushort numberOfEntriesToRead,
           out List<List<KmpRegister>> arrArrRegisters,
           out uint firstLogIDInResponse,
           out uint latestLogIDInLogger,
           out ushort info,
           out string errorMessage,
           out string StackTraceIfError)
        {
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;

            bool retVal = false;

            try
            {
                this.Open();
                var status = _logCommands.GetLogLastEntryPastAbs(
                    loggerType,
                    arrRegisterIds,
                    logEntryOffset,
                    numberOfEntriesToRead,
                    out arrArrRegisters,
                    out firstLogIDInResponse,
                    out latestLogIDInLogger,
                    out info);

                retVal = this.HandleStatus("GetLogLastEntryPastAbs", status, out errorMessage, out StackTraceIfError);

                this.InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Reads several registers in one request and splits the returned byte stream into
        /// KmpRegister objects. arrRegisters starts empty and stays empty when HandleStatus reports
        /// failure.
        /// </summary>
        public bool GetData(List<ushort> arrRegisterIds, out List<KmpRegister> arrRegisters, out string errorMessage,
           out string StackTraceIfError)
        {
            bool retVal = false;
            arrRegisters = new List<KmpRegister>();

            try
            {
                this.Open();
                List<byte> arrValues = new List<byte>();
                Status status = _generalKmpCommands.GetRegister(arrRegisterIds, arrValues);
                retVal = this.HandleStatus("GetData", status, out errorMessage, out StackTraceIfError);

                // Parsing runs only on success, so the caller never receives records built from a
                // failed reply's bytes.
                if (retVal)
                {
                    int i = 0;
                    while (i < arrValues.Count)
                    {
                        KmpRegister reg = arrValues.ToRegister(i);
                        arrRegisters.Add(reg);
                        // Each record takes 5 bytes plus the length of its value. For two
                        // registers with 4-byte values, records start at offsets 0 and 9, and the
                        // loop ends at 18. The loop relies on the byte stream being made entirely
                        // of such records.
                        i += 5 + reg.RegisterValue.Count;
                    }
                }

                this.InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Starts a download session through the helper and returns the device's status byte
        /// alongside the bool.
        /// </summary>
        public bool FilePrepareDownload(uint sessionId, uint partyId, byte filetype, uint fileSize, ushort blockSize, out byte statusFilePrepareDownload, out string ErrorMessage, out string StackTraceIfError)
        {
            bool retVal = false;

            try
            {
                Open();

                Status status = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
                retVal = HandleStatus("FilePrepareDownload", status, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                // The out parameter must be assigned before returning. Callers see 0xFF whenever
                // false comes from an exception rather than from HandleStatus.
                statusFilePrepareDownload = 0xFF;

                return false;
            }

            return retVal;
        }

        /// <summary>
        /// The void form returns the same status byte but reports problems only through the
        /// HandleStatus overload that has no outputs.
        /// </summary>
        public void FilePrepareDownload(uint sessionId, uint partyId, byte filetype, uint fileSize, ushort blockSize,
            out byte statusFilePrepareDownload)
        {
            Open();

            Status status = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
            HandleStatus("FilePrepareDownload", status);

            InternalClose();
        }

        /// <summary>
        /// Sends one block of file data under the given block ID and returns the device's status
        /// byte.
        /// </summary>
        public bool FileWrite(uint sessionId, ushort blockId, List<byte> filedata, out byte statusFileWrite, out string ErrorMessage, out string StackTraceIfError)
        {
            bool retVal = false;

            try
            {
                Open();

                Status status = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
                retVal = HandleStatus("FileWrite", status, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                // Only this method pauses, for 100 ms after closing the port, before it returns
                // false from an exception.
                System.Threading.Thread.Sleep(100);
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileWrite = 0xFF;

                return false;
            }

            return retVal;
        }

        /// <summary>
        /// The void form of FileWrite, with the status byte passed straight through from the
        /// helper.
        /// </summary>
        public void FileWrite(uint sessionId, ushort blockId, List<byte> filedata, out byte statusFileWrite)
        {
            Open();

            Status status = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
            HandleStatus("FileWrite", status);

            InternalClose();
        }

        /// <summary>
        /// Asks the device to check the session, passing missingBlocks to the helper, and returns a
        /// status byte and a count of missing blocks.
        /// </summary>
        public bool VerifyData(uint sessionId, List<ushort> missingBlocks, out byte statusVerifyData,
            out ushort totalMissing, out string ErrorMessage, out string StackTraceIfError)
        {
            bool retVal = false;

            try
            {
                Open();

                Status status = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData,
                    out totalMissing);
                retVal = HandleStatus("VerifyData", status, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusVerifyData = 0xFF;
                // Both outputs take their all-ones values, 0xFF and 0xFFFF, when an exception ends
                // the call.
                totalMissing = 0xFFFF;

                return false;
            }

            return retVal;
        }

        public void VerifyData(uint sessionId, List<ushort> missingBlocks, out byte statusVerifyData,
            out ushort totalMissing)
        {
            Open();

            Status status = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData,
                out totalMissing);
            HandleStatus("VerifyData", status);

            InternalClose();
        }

        /// <summary>
        /// Calls ExecuteProgramming with an empty byte list as its extra data, so no payload goes
        /// with the execute request.
        /// </summary>
        public bool FileExecute(uint sessionId, uint partyId, byte filetype, out byte statusFileExecute, out string ErrorMessage, out string StackTraceIfError)
        {
            bool retVal = false;

            try
            {
                Open();

                Status status = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>() { },
                    out statusFileExecute);
                retVal = HandleStatus("FileExecute", status, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileExecute = 0xFF;

                return false;
            }

            return retVal;
        }

        /// <summary>
        /// The void form of FileExecute, sending the same empty payload.
        /// </summary>
        public void FileExecute(uint sessionId, uint partyId, byte filetype, out byte statusFileExecute)
        {
            Open();

            Status status = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>() { },
                out statusFileExecute);
            HandleStatus("FileExecute", status);

            InternalClose();
        }

        /// <summary>
        /// Ends the session on the device with sessionId and returns its status byte, or 0xFF when
        /// an exception ends the call.
        /// </summary>
        public bool FileDownloadAbort(uint sessionId, out byte statusFileDownloadAbort, out string ErrorMessage, out string StackTraceIfError)
        {
            bool retVal = false;

            try
            {
                Open();

                Status status = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
                retVal = HandleStatus("FileDownloadAbort", status, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                this.InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileDownloadAbort = 0xFF;

                return false;
            }

            return retVal;
        }

        /// <summary>
        /// The void form of FileDownloadAbort, reporting only through HandleStatus.
        /// </summary>
        public void FileDownloadAbort(uint sessionId, out byte statusFileDownloadAbort)
        {
            Open();

            Status status = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
            HandleStatus("FileDownloadAbort", status);

            InternalClose();
        }
        #endregion Public Methods
    }
}
