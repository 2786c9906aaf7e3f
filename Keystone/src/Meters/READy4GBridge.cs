using System;
using System.Collections.Generic;

using Keystone.Ports;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Utilities;
using Keystone.Utilities.Registers;

namespace Keystone.Meters
{
	/// <summary>
	/// Actions for the READy4G Bridge module.
	/// </summary>
    public class READy4GBridge : KeystoneBaseModule
    {
        /// <summary>
        /// Used only by the file download methods; bound to the same KMP channel as the base class,
        /// so it shares the extended address set in the constructor.
        /// </summary>
        protected FileDownloadKmpCommands _fileDownloadKmp;
		protected JsonToKmpCommands       _jsonToKmp;

        /// <summary>
        /// The stop bits default to two and the log factory defaults to null; both are passed
        /// unchanged to the base module.
        /// </summary>
        public READy4GBridge(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.Two, Func<Type, Utilities.Log.ILog> type = null)
            : base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
			//Always set bridge setting because bridge is always Rev.3
			_kmpCommunication.SetExtendedAddress(0, 256, Protocol.Dll.ExtendedRevision.Three);

			// These helpers are built after SetExtendedAddress, so every request they send already
			// carries the revision three bridge addressing.
			_fileDownloadKmp = new FileDownloadKmpCommands(_kmpCommunication);
			_jsonToKmp       = new JsonToKmpCommands(_kmpCommunication);
        }

        public void WriteEeprom(UInt16 Password, UInt16 StartAddress, List<byte> EepromValues)
        {
            // Each call opens and closes the port itself. If HandleStatus throws, InternalClose is
            // skipped and the port stays open.
            Open();
            var status = _generalKmpCommands.WriteEeprom(Password, StartAddress, EepromValues);
            HandleStatus("WriteEeprom", status);
            InternalClose();
        }

        /// <summary>
        /// Gets information about a register.
        /// </summary>
        /// <param name="registerId">Register id.</param>
        /// <param name="register">Register.</param>
        public void GetRegister(READy4GBridgeRegisters registerId, out KmpRegister register)
        {
            // The enum is cast to a 16 bit register id, so the numbers in READy4GBridgeRegisters
            // must fit in UInt16.
            base.GetRegister((UInt16)registerId, out register);
        }

        /// <summary>
        /// Get the clock.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='date'>
        /// Current Device Date.
        /// </param>
        /// <param name='DSTOffset'>
        /// Current DST Offset.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetClock (out DateTime date, out byte DSTOffset, out string ErrorMessage, out string StackTraceIfError)
        {
            // On any failure, date keeps the placeholder value of 1 January 2000 and DSTOffset
            // stays 0, so callers must check the return value.
            bool resultok = false;
            ErrorMessage = "";
            StackTraceIfError = "";
            date = new DateTime(2000,1,1);
            DSTOffset = 0;
            try
            {
                KmpRegister register;

                GetRegister(READy4GBridgeRegisters.RID_Time, out register);
                var value = register.RegisterValue;
                // The layout is seven bytes: DST offset, then year minus 2000, month, day, hour,
                // minute and second. Any other length or type leaves resultok false.
                if(value.Count == 7 && register.RegisterType == RegisterType.DateTime) {
                    DSTOffset = value[0];
                    // The register holds only two year digits. For example, a byte of 24 gives the
                    // year 2024.
                    int year = 2000 + value[1];
                    int month = value[2];
                    int day = value[3];
                    int hour = value[4];
                    int min = value[5];
                    int sec = value[6];
                    // A zero month or day means the clock has never been set. It is reported as an
                    // error instead of letting the DateTime constructor throw. Hour, minute and
                    // second are not checked, so an out of range value still throws here and is
                    // caught below.
                    if(month>0 && day>0) {
                        date = new DateTime (year, month, day, hour, min, sec);
                        resultok = true;
                    }
                }
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            // This message is also used when the month or day is zero, not only when the register
            // type is wrong.
            if(!resultok)
                ErrorMessage = "Register is not a DateTime value";
            return resultok;
        }

        /// <summary>
        /// Set the clock.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='date'>
        /// Date.
        /// </param>
        /// <param name='DSTOffset'>
        /// DST Offset.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool SetClock (DateTime date, byte DSTOffset, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";

            try
            {
                // Only the last two digits of the year are kept. For example, 2024 gives "24" and
                // then 24, which matches the 2000 offset in GetClock. The result is a plain
                // number, not BCD.
                byte year = Convert.ToByte(date.Year.ToString().Substring(2,2));
                // Padding with zeros does not change the parsed value. For example, "07" still
                // converts to 7.
                byte month = Convert.ToByte(date.Month.ToString().PadLeft(2,'0'));
                byte day = Convert.ToByte(date.Day.ToString().PadLeft(2,'0'));
                byte hour = Convert.ToByte(date.Hour.ToString().PadLeft(2,'0'));
                byte min = Convert.ToByte(date.Minute.ToString().PadLeft(2,'0'));
                byte sec = Convert.ToByte(date.Second.ToString().PadLeft(2,'0'));
                List<byte> value = new List<byte>();
                // The byte order must match the layout that GetClock reads back.
                value.Add(DSTOffset);
                value.Add(year);
                value.Add(month);
                value.Add(day);
                value.Add(hour);
                value.Add(min);
                value.Add(sec);
                // Register 0 is passed as the first argument, the same as in the PutRegister calls
                // below.
                UpdateRegister(0,(UInt16) READy4GBridgeRegisters.RID_Time, value);
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the Serial No.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='SerialNo'>
        /// Serial No.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool SetSerialNo (uint SerialNo,out string ErrorMessage, out string StackTraceIfError)
        {
            // If an exception is thrown, ErrorMessage and StackTraceIfError are set only in the
            // catch block. On the normal path they come from PutRegister.
            bool resultok = false;
            try
            {
                KmpRegister register = new KmpRegister ();
                // 1001 is the serial number register id. It matches RID_SerialNumber and
                // RID_SerialNo in the register enums.
                register.RegisterId = 1001;
                register.Unit = 51; // no unit
                register.SignExponent = 0;
                // BitConverter gives the bytes in host order. On a little-endian machine,
                // reversing them gives big-endian order. For example, 0x01020304 is sent as 01 02
                // 03 04.
                List<byte>value = new List<byte> (BitConverter.GetBytes (SerialNo));
                value.Reverse ();
                register.RegisterValue.Clear ();
                register.RegisterValue.AddRange (value.GetRange (0, 4));
                register.Length = 4;
                resultok = PutRegister (0, register, out ErrorMessage, out StackTraceIfError);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return resultok;
        }

        /// <summary>
        /// Set the Serial No.
        /// </summary>
        /// <param name='SerialNo'>
        /// Serial No.
        /// </param>
        public void SetSerialNo (uint SerialNo)
        {
            // This overload builds the same register as the overload above, but errors from
            // PutRegister are not caught here.
            KmpRegister register = new KmpRegister ();
            register.RegisterId = 1001;
            register.Unit = 51; // no unit
            register.SignExponent = 0;
            List<byte>value = new List<byte> (BitConverter.GetBytes (SerialNo));
            value.Reverse ();
            register.RegisterValue.Clear ();
            register.RegisterValue.AddRange (value.GetRange (0, 4));
            register.Length = 4;
            PutRegister (0, register);
        }

        /// <summary>
        /// Gets the data for a Json request.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='request'>
        /// Json format request
        /// </param>
        /// <param name='answer'>
        /// Json format answer
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetData(string request, out string answer, out string ErrorMessage, out string StackTraceIfError) {
            // answer is cleared first because it must be assigned before the catch block can
            // return.
            answer = "";
            bool resultok = false;
            try
            {
                // The port is closed on both paths: after HandleStatus, or in the catch block if
                // anything throws.
                Open();
                Status s = _jsonToKmp.GetData(request, out answer);
                resultok = HandleStatus("GetData", s, out ErrorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch(Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return resultok;
        }

        /// <summary>
        /// Gets the type no.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='TypeNo'>
        /// Type no.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetType(out UInt32 TypeNo, out string ErrorMessage, out string StackTraceIfError) {
            // The name hides object.GetType with different parameters. It does not override it.
            TypeNo = 0;
            ErrorMessage = "";
            StackTraceIfError = "";
            bool ok = false;
            List<byte> value;
            try {
                // This reads raw bytes through the base class and does not use the RID_TypeNo
                // register that GetTypeNo reads.
                ok = base.GetType(out value, out ErrorMessage, out StackTraceIfError);
                // If fewer than four bytes come back, TypeNo stays 0 but ok can still be true.
                if((ok)&&(value.Count>=4)) {
                    var v = new List<byte>();
                    v.Add(value[0]);
                    v.Add(value[1]);
                    v.Add(value[2]);
                    v.Add(value[3]);
                    // The first four bytes are read as big-endian. For example, 00 01 02 03 gives
                    // 0x00010203 on a little-endian host.
                    v.Reverse();
                    TypeNo = BitConverter.ToUInt32(v.ToArray(), 0);
                }
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Gets the type no.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='TypeNo'>
        /// Type no.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetTypeNo(out UInt32 TypeNo, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            TypeNo = 0;
            try
            {
                KmpRegister register;
                GetRegister(READy4GBridgeRegisters.RID_TypeNo, out register);
                // The register is converted to a decimal value first. Casting to UInt32 drops any
                // fractional part, and a value outside the UInt32 range is not checked in this
                // unchecked cast.
                TypeNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the Type No.
        /// </summary>
        /// <param name='TypeNo'>
        /// Type No.
        /// </param>
        public void GetTypeNo(out UInt32 TypeNo)
        {
            KmpRegister register;
            GetRegister(READy4GBridgeRegisters.RID_TypeNo, out register);
            TypeNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
        }

        /// <summary>
        /// Gets the Internal No. of the device.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='InternalNo'>
        /// Internal No.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetInternalNo(out UInt32 InternalNo, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            InternalNo = 0;
            try
            {
                KmpRegister register;
                GetRegister(READy4GBridgeRegisters.RID_InternalNo, out register);
                InternalNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the Internal No. of the device.
        /// </summary>
        /// <param name='InternalNo'>
        /// Internal No.
        /// </param>
        public void GetInternalNo(out UInt32 InternalNo)
        {
            KmpRegister register;
            GetRegister(READy4GBridgeRegisters.RID_InternalNo, out register);
            InternalNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
        }

        /// <summary>
        /// Gets the sw identifier.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='softwareId'>
        /// Software identifier.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetSWID(out UInt32 softwareId, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            softwareId = 0;
            try
            {
                KmpRegister register;
                GetRegister(READy4GBridgeRegisters.RID_SWRevision, out register);
                softwareId = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the sw identifier.
        /// </summary>
        /// <param name='softwareId'>
        /// Software identifier.
        /// </param>
        public void GetSWID(out UInt32 softwareId)
        {
            KmpRegister register;
            GetRegister(READy4GBridgeRegisters.RID_SWRevision, out register);
            softwareId = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
        }

        /// <summary>
        /// Gets the Serial No.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name='SerialNo'>
        /// Serial No.
        /// </param>
        /// <param name='ErrorMessage'>
        /// Error message on error.
        /// </param>
        /// <param name='StackTraceIfError'>
        /// Stack trace if error.
        /// </param>
        public bool GetSerialNo(out UInt32 SerialNo, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            SerialNo = 0;
            try
            {
                KmpRegister register;
                GetRegister(READy4GBridgeRegisters.RID_SerialNo, out register);
                SerialNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the Serial No.
        /// </summary>
        /// <param name='SerialNo'>
        /// Serial No.
        /// </param>
        public void GetSerialNo(out UInt32 SerialNo)
        {
            KmpRegister register;
            GetRegister(READy4GBridgeRegisters.RID_SerialNo, out register);
            SerialNo = (UInt32)KmpRegisterConversion.ConvertToDecimal(register);
        }

        /// <summary>
        /// FilePrepareDownload.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="partyId">Party identifier.</param>
        /// <param name="filetype">Filetype.</param>
        /// <param name="fileSize">File size.</param>
        /// <param name="blockSize">Block size.</param>
        /// <param name="statusFilePrepareDownload">Status file prepare download.</param>
        /// <param name="ErrorMessage">Error message.</param>
        /// <param name="StackTraceIfError">Stack trace if error.</param>
        public bool FilePrepareDownload(
            uint sessionId,
            uint partyId,
            byte filetype,
            uint fileSize,
            ushort blockSize,
            out byte statusFilePrepareDownload,
            out string ErrorMessage,
            out string StackTraceIfError
        ){
            bool resultok = false;
            try
            {
                Open();
                Status s = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
                resultok = HandleStatus("FilePrepareDownload", s, out ErrorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch(Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                // 0xFF marks a failure on this side, so the caller can tell it apart from a status
                // reported by the device.
                statusFilePrepareDownload = 0xFF;
                return false;
            }
            return resultok;
        }

        /// <summary>
        /// FilePrepareDownload.
        /// </summary>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="partyId">Party identifier.</param>
        /// <param name="filetype">Filetype.</param>
        /// <param name="fileSize">File size.</param>
        /// <param name="blockSize">Block size.</param>
        /// <param name="statusFilePrepareDownload">Status file prepare download.</param>
        public void FilePrepareDownload(
            uint sessionId,
            uint partyId,
            byte filetype,
            uint fileSize,
            ushort blockSize,
            out byte statusFilePrepareDownload)
        {
            Open();
            Status s = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
            HandleStatus("FilePrepareDownload", s);
            InternalClose();
        }

        /// <summary>
        /// FileWrite data.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="blockId">Block identifier.</param>
        /// <param name="filedata">Filedata.</param>
        /// <param name="statusFileWrite">Status file write.</param>
        /// <param name="ErrorMessage">On error message.</param>
        /// <param name="StackTraceIfError">On error StackTrace.</param>
        public bool FileWrite(
            uint sessionId,
            ushort blockId,
            List<byte> filedata,
            out byte statusFileWrite,
            out string ErrorMessage,
            out string StackTraceIfError
        ){
            bool resultok = false;
            try
            {
                Open();
                Status s = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
                resultok = HandleStatus("FileWrite", s, out ErrorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch(Exception ex)
            {
                InternalClose();
                // This pause after a failed block write gives the line a short rest before the
                // caller writes the next block.
                System.Threading.Thread.Sleep(100);
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileWrite = 0xFF;
                return false;
            }
            return resultok;
        }


        /// <summary>
        /// FileWrite data.
        /// </summary>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="blockId">Block identifier.</param>
        /// <param name="filedata">Filedata.</param>
        /// <param name="statusFileWrite">Status file write.</param>
        public void FileWrite(
            uint sessionId,
            ushort blockId,
            List<byte> filedata,
            out byte statusFileWrite)
        {
            Open();
            Status s = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
            HandleStatus("FileWrite", s);
            InternalClose();
        }


        /// <summary>
        /// Verifies the data.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="missingBlocks">Missing blocks.</param>
        /// <param name="statusVerifyData">Status verify data.</param>
        /// <param name="totalMissing">Total missing.</param>
        /// <param name="ErrorMessage">Error message.</param>
        /// <param name="StackTraceIfError">Stack trace if error.</param>
        public bool VerifyData(
            uint sessionId,
            System.Collections.Generic.List<UInt16> missingBlocks,
            out byte statusVerifyData,
            out UInt16 totalMissing,
            out string ErrorMessage,
            out string StackTraceIfError
        ){
            bool resultok = false;
            try
            {
                Open();
                Status s = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
                resultok = HandleStatus("VerifyData", s, out ErrorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch(Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusVerifyData = 0xFF;
                // 0xFFFF marks the missing count as unknown after an exception.
                totalMissing = 0xFFFF;
                return false;
            }
            return resultok;
        }

        /// <summary>
        /// Verifies the data.
        /// </summary>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="missingBlocks">Missing blocks.</param>
        /// <param name="statusVerifyData">Status verify data.</param>
        /// <param name="totalMissing">Total missing.</param>
        public void VerifyData(
            uint sessionId,
            System.Collections.Generic.List<UInt16> missingBlocks,
            out byte statusVerifyData,
            out UInt16 totalMissing
        ){
            Open();
            Status s = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
            HandleStatus("VerifyData", s);
            InternalClose();
        }

        /// <summary>
        /// File execute.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="partyId">Party identifier.</param>
        /// <param name="filetype">Filetype.</param>
        /// <param name="statusFileExecute">Status file execute.</param>
        /// <param name="ErrorMessage">Error message.</param>
        /// <param name="StackTraceIfError">Stack trace if error.</param>
        public bool FileExecute(
            uint sessionId,
            uint partyId,
            byte filetype,
            out byte statusFileExecute,
            out string ErrorMessage,
            out string StackTraceIfError
        ){
            bool resultok = false;
            try
            {
                Open();
                // Programming is always started with an empty list of extra data bytes.
                Status s = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
                resultok = HandleStatus("FileExecute", s, out ErrorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch(Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileExecute = 0xFF;
                return false;
            }
            return resultok;
        }

        /// <summary>
        /// File execute.
        /// </summary>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="partyId">Party identifier.</param>
        /// <param name="filetype">Filetype.</param>
        /// <param name="statusFileExecute">Status file execute.</param>
        public void FileExecute(
            uint sessionId,
            uint partyId,
            byte filetype,
            out byte statusFileExecute
        ){
            Open();
            Status s = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
            HandleStatus("FileExecute", s);
            InternalClose();
        }

        /// <summary>
        /// File download abort.
        /// </summary>
        /// <returns>
        /// <c>false</c> in case of an error, <c>true</c> otherwise.
        /// </returns>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="statusFileDownloadAbort">Status file download abort.</param>
        /// <param name="ErrorMessage">Error message.</param>
        /// <param name="StackTraceIfError">Stack trace if error.</param>
        public bool FileDownloadAbort(
            uint sessionId,
            out byte statusFileDownloadAbort,
            out string ErrorMessage,
            out string StackTraceIfError
        ){
            bool resultok = false;
            try
            {
                Open();
                Status s = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
                resultok = HandleStatus("FileDownloadAbort", s, out ErrorMessage, out StackTraceIfError);
                InternalClose();
            }
            catch(Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                statusFileDownloadAbort = 0xFF;
                return false;
            }
            return resultok;
        }

        /// <summary>
        /// File download abort.
        /// </summary>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="statusFileDownloadAbort">Status file download abort.</param>
        public void FileDownloadAbort(
            uint sessionId,
            out byte statusFileDownloadAbort
        ){
            Open();
            Status s = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
            HandleStatus("FileDownloadAbort", s);
            InternalClose();
        }
    }
}
