/*
 * Wraps a module that is given an extended KMP address in the constructor, and offers register
 * reads, identity values, a JSON data request, block-based file download commands and a baud-rate
 * change on top of KeystoneBaseModule. The JSON, file and baud-rate operations each Open the port,
 * run one command through a helper object, pass the returned Status to HandleStatus, then call
 * InternalClose. Nearly every operation comes as a pair: a bool overload that catches exceptions
 * and returns message and stack trace through out strings, and a void overload that lets
 * exceptions reach the caller. The file commands all take a sessionId, so the calls of one
 * download are tied together only by the caller passing the same value each time.
 */
using Keystone.Ports;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Protocol.Dll;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Keystone.Meters
{
    /// <summary>
    /// Members here call _kmpCommunication, Open, InternalClose, HandleStatus and PutRegister,
    /// which are not declared in this class and so come from KeystoneBaseModule or above.
    /// </summary>
    public class MCxx3Module : KeystoneBaseModule
    {

        /// <summary>
        /// Command helpers created in the constructor, each over the same _kmpCommunication; they
        /// are protected, so derived classes can issue commands through them as well.
        /// </summary>
        protected HeatKmpCommands _heatKmp;
        protected FileDownloadKmpCommands _fileDownloadKmp;
        protected JsonToKmpCommands _jsonToKmp;
        protected CompressedLoggerReadoutKmpCommands _logCommands;

        public MCxx3Module(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.Two, Func<Type, ILog> type = null) :
                base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
            // The address is set before any helper is created, and every helper receives this same
            // _kmpCommunication object.
            _kmpCommunication.SetExtendedAddress(0x200, 0, ExtendedRevision.Three);

            _heatKmp = new HeatKmpCommands(_kmpCommunication);
            _fileDownloadKmp = new FileDownloadKmpCommands(_kmpCommunication);
            _jsonToKmp = new JsonToKmpCommands(_kmpCommunication);
            _logCommands = new CompressedLoggerReadoutKmpCommands(_kmpCommunication);
        }



        #region AccessMethods
        /// <summary>
        /// return the requested register
        /// </summary>
        /// <param name="registerId"></param>
        /// <param name="register"></param>
        public void GetRegister(MCxx3ModuleRegisters registerId, out KmpRegister register)
        {
            // The enum value is cast to ushort and used directly as the numeric register id for
            // the base read.
            base.GetRegister((ushort)registerId, out register);
        }


        /// <summary>
        /// trys to read a register from the device, error messages in the arguments
        /// </summary>
        /// <param name="registerId"></param>
        /// <param name="register"></param>
        /// <param name="errorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns>succes</returns>
        public bool GetRegister(MCxx3ModuleRegisters registerId, out KmpRegister register, out string errorMessage, out string StackTraceIfError)
        {
            // Same cast; the success flag, error text and stack trace come straight from the base
            // overload.
            return base.GetRegister((ushort)registerId, out register, out errorMessage, out StackTraceIfError);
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
            // answer and state are preset so that every return path hands back defined values; on
            // the normal path HandleStatus turns the KMP status into the bool result and fills
            // both error outputs.
            answer = "";
            bool state = false;

            try
            {

                Open();

                // The request string is passed unchanged to the JSON-to-KMP helper, which writes
                // the device's reply text into answer.
                Status KMPstatus = _jsonToKmp.GetData(request, out answer);

                state = HandleStatus("GetData", KMPstatus, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                // The port is closed on the exception path too; the exception's message and trace
                // replace any error text HandleStatus may already have written.
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;
        }


        #region Wrappers

        /// <summary>
        /// determine the form of this module (Logicdata)
        /// alters TypeNo
        /// </summary>
        /// <param name="TypeNo"></param>
        /// <param name="ErrorMessage"></param>
        /// <returns>Succes</returns>
        public bool GetType(out uint TypeNo, out string ErrorMessage, out string StackTraceIfError)
        {
            // Outputs are preset, so when the base call returns false TypeNo stays 0 and the
            // strings are still defined.
            TypeNo = 0;
            ErrorMessage = "";
            StackTraceIfError = "";
            bool state = false;
            try
            {
                List<byte> bytes;
                state = base.GetType(out bytes, out ErrorMessage, out StackTraceIfError);
                // A reply shorter than four bytes leaves TypeNo at 0 while state keeps the base
                // call's true.
                if (state && bytes.Count >= 4 )
                {
                    List<byte> newBytes = new List<byte>();
                    newBytes.Add(bytes[0]);
                    newBytes.Add(bytes[1]);
                    newBytes.Add(bytes[2]);
                    newBytes.Add(bytes[3]);
                    // Only the first four bytes are used; reversing them lets BitConverter, which
                    // reads in host byte order, treat them as most significant first on a
                    // little-endian host: bytes 00 01 02 03 become 03 02 01 00 and give
                    // 0x00010203.
                    newBytes.Reverse();
                    TypeNo = BitConverter.ToUInt32(newBytes.ToArray(), 0);
                }

            }
            catch (Exception ex)
            {
                // Only the message is captured here; StackTraceIfError keeps whatever value it
                // already held.
                ErrorMessage = ex.Message;
                state = false;
            }

            return state;           
        }

        /// <summary>
        /// determine the form of this module (Logicdata)
        /// </summary>
        /// <param name="TypeNo"></param>
        public void GetType(out uint TypeNo)
        {
            List<byte> bytes;
            base.GetType(out bytes);
            List<byte> newBytes = new List<byte>();
            // No length check in this overload: a reply shorter than four bytes makes an index
            // past the end throw ArgumentOutOfRangeException to the caller.
            newBytes.Add(bytes[0]);
            newBytes.Add(bytes[1]);
            newBytes.Add(bytes[2]);
            newBytes.Add(bytes[3]);
            newBytes.Reverse();
            TypeNo = BitConverter.ToUInt32(newBytes.ToArray(), 0);
        }


        /// <summary>
        /// returns the configNo (st2 file)
        /// </summary>
        /// <param name="ConfigNo"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns>Succes</returns>
        public bool GetConfigNo(out uint ConfigNo, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            ConfigNo = 0;
            try
            {
                KmpRegister register;
                // This read has no status result, so a failure shows up here only as an exception
                // from the read or from the conversion below.
                GetRegister(MCxx3ModuleRegisters.RID_ConfigNo, out register);
                // The register's value is turned into a number by ConvertToDecimal and then cast
                // to uint.
                ConfigNo = (uint)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return true;            
        }


        /// <summary>
        /// returns the configNo (st2 file)
        /// </summary>
        /// <param name="ConfigNo"></param>
        public void GetConfigNo(out uint ConfigNo)
        {
            // Same read and conversion without a catch, so any exception reaches the caller.
            KmpRegister register;
            GetRegister(MCxx3ModuleRegisters.RID_ConfigNo, out register);
            ConfigNo = (uint)KmpRegisterConversion.ConvertToDecimal(register);
        }


        /// <summary>
        /// returns the equipment id of the device
        /// </summary>
        /// <param name="InternalNo"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetInternalNo(out uint InternalNo, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            InternalNo = 0;
            try
            {
                KmpRegister register;
                // Reads RID_InternalNo through the enum overload above; failures are reported only
                // through the catch.
                GetRegister(MCxx3ModuleRegisters.RID_InternalNo, out register);
                InternalNo = (uint)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return true;         
        }


        /// <summary>
        /// returns the equipment id of the device
        /// </summary>
        /// <param name="InternalNo"></param>
        public void GetInternalNo(out uint InternalNo)
        {
            KmpRegister register;
            GetRegister(MCxx3ModuleRegisters.RID_InternalNo, out register);
            // Same as the bool overload, without error outputs.
            InternalNo = (uint)KmpRegisterConversion.ConvertToDecimal(register);
        }


        /// <summary>
        /// returns the swid of a device
        /// </summary>
        /// <param name="softwareId"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetSWID(out uint softwareId, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            softwareId = 0;
            try
            {
                KmpRegister register;
                // The software id is taken from the RID_SWRevision register and converted like the
                // other identity values.
                GetRegister(MCxx3ModuleRegisters.RID_SWRevision, out register);
                softwareId = (uint)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return true;           
        }


        /// <summary>
        /// returns the swid of a device
        /// </summary>
        /// <param name="softwareId"></param>
        public void GetSWID(out uint softwareId)
        {
            KmpRegister register;
            GetRegister(MCxx3ModuleRegisters.RID_SWRevision, out register);
            softwareId = (uint)KmpRegisterConversion.ConvertToDecimal(register);
        }


        /// <summary>
        /// returns the serial number of the device
        /// </summary>
        /// <param name="SerialNo"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool GetSerialNo(out uint SerialNo, out string ErrorMessage, out string StackTraceIfError)
        {
            ErrorMessage = "";
            StackTraceIfError = "";
            SerialNo = 0;
            try
            {
                KmpRegister register;
                // Reads RID_SerialNo through the enum overload and converts it as above.
                GetRegister(MCxx3ModuleRegisters.RID_SerialNo, out register);
                SerialNo = (uint)KmpRegisterConversion.ConvertToDecimal(register);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return true;
        }


        /// <summary>
        /// returns the serial number of the device
        /// </summary>
        /// <param name="SerialNo"></param>
        public void GetSerialNo(out uint SerialNo)
        {
            KmpRegister register;
            GetRegister(MCxx3ModuleRegisters.RID_SerialNo, out register);
            SerialNo = (uint)KmpRegisterConversion.ConvertToDecimal(register);
        }


        /// <summary>
        /// sets the serial number of the device
        /// </summary>
        /// <param name="SerialNo"></param>
        /// <param name="ErrorMessage"></param>
        /// <param name="StackTraceIfError"></param>
        /// <returns></returns>
        public bool SetSerialNo(uint SerialNo, out string ErrorMessage, out string StackTraceIfError)
        {
            bool state = false;
            try
            {
                // The register is built by hand: id 1001, unit 51 and sign/exponent 0 are fixed
                // values, and only the four value bytes depend on SerialNo.
                KmpRegister kmpregister = new KmpRegister();
                kmpregister.RegisterId = 1001;
                kmpregister.Unit = 51;
                kmpregister.SignExponent = (byte)0;
                List<byte> bytes = new List<byte>();
                bytes.AddRange(BitConverter.GetBytes(SerialNo));
                // GetBytes yields host byte order; after Reverse, on a little-endian host serial
                // 0x12345678 is stored as 12 34 56 78, most significant byte first. A uint always
                // gives exactly four bytes, so GetRange(0, 4) takes all of them.
                bytes.Reverse();
                kmpregister.RegisterValue.Clear();
                kmpregister.RegisterValue.AddRange(bytes.GetRange(0, 4));
                // Length has to match the four value bytes just added.
                kmpregister.Length = 4;

                // PutRegister supplies the success flag and error text; the catch covers anything
                // thrown while building or sending the register.
                state = PutRegister(0, kmpregister, out ErrorMessage, out StackTraceIfError);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return state;            
        }


        /// <summary>
        /// sets the serial number of the device
        /// </summary>
        /// <param name="SerialNo"></param>
        public void SetSerialNo(uint SerialNo)
        {
            // Builds the same register layout as the bool overload and writes it with the
            // PutRegister overload that has no error outputs.
            KmpRegister kmpregister = new KmpRegister();
            kmpregister.RegisterId = 1001;
            kmpregister.Unit = 51;
            kmpregister.SignExponent = (byte)0;
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(SerialNo));
            bytes.Reverse();
            kmpregister.RegisterValue.Clear();
            kmpregister.RegisterValue.AddRange(bytes.GetRange(0, 4));
            kmpregister.Length = 4;

            PutRegister(0, kmpregister);
        }
        #endregion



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

                // Open, command, HandleStatus, InternalClose; the device's own reply code comes
                // back separately in statusFilePrepareDownload, apart from the KMP status.
                Open();
                Status status = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
                state = HandleStatus("FilePrepareDownload", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                InternalClose();
                
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                // The out parameter must be assigned before returning and the command may not have
                // run, so 0xFF is stored as the value on the failure path.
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

            // try/finally closes the port whether the command or HandleStatus throws; nothing is
            // caught, so the exception still reaches the caller.
            try
            {
                Open();
                Status status = _fileDownloadKmp.FilePrepareDownload(sessionId, partyId, filetype, fileSize, blockSize, out statusFilePrepareDownload);
                HandleStatus("FilePrepareDownload", status);
            }
            finally
            {
                InternalClose();
            }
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
                // filedata is sent as one block, identified by blockId within the session.
                Status status = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
                state = HandleStatus("FileWrite", status, out ErrorMessage, out StackTraceIfError);
                InternalClose();

            }
            catch (Exception ex)
            {
                InternalClose();
                // Within this class, only FileWrite's bool overload waits 100 ms after closing on
                // an exception before it returns false.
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

            try
            {
                // Same steps as the bool overload, with the port closed in finally.
                Open();
                Status status = _fileDownloadKmp.FileWrite(sessionId, blockId, filedata, out statusFileWrite);
                HandleStatus("FileWrite", status);
            }
            finally
            {
                InternalClose();
            }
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
                // missingBlocks is passed to the helper as given; the reply status byte and
                // totalMissing come back through out parameters.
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
                // 0xFFFF, the largest ushort, is stored in totalMissing on the exception path
                // because the command may not have assigned it.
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

            try
            {
                Open();
                Status status = _fileDownloadKmp.VerifyData(sessionId, missingBlocks, out statusVerifyData, out totalMissing);
                HandleStatus("VerifyData", status);
            }
            finally
            {
                InternalClose();
            }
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
                // An empty byte list is passed as the extra data argument of ExecuteProgramming.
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
            try
            {
                Open();
                Status status = _fileDownloadKmp.ExecuteProgramming(sessionId, partyId, filetype, new List<byte>(), out statusFileExecute);
                HandleStatus("FileExecute", status);
            }
            finally
            {
                InternalClose();
            }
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
                // Ends the session named by sessionId; the device's reply code goes into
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
            try
            {
                Open();
                Status status = _fileDownloadKmp.DownloadAbort(sessionId, out statusFileDownloadAbort);
                HandleStatus("FileDownloadAbort", status);
            }
            finally
            {
                InternalClose();
            }
        }

        /// <summary>
        /// swtiches the baudrate
        /// </summary>
        /// <param name="newBaud"></param>
        public void SwitchBaudRate(int newBaud, out byte info, out int selectedBaud, out ushort switchTime, out ushort timeout, out List<int> baudRates)
        {
            // info starts at 255, so the baud change after the finally runs only when an Ack reply
            // has set it to 0; on any other status the outputs stay zero or empty.
            info = 255;
            switchTime = 0;
            selectedBaud = 0;
            timeout = 0;
            baudRates = new List<int>();

            try
            {
                Open();
                Status KMPStatus;
                List<byte> returnValue;
                KMPStatus = _fileDownloadKmp.SwitchBaudRate(newBaud, out returnValue);
                // The reply is parsed only on Ack: byte 0 is info, bytes 1 to 4 the selected baud,
                // 5 to 6 the switch time, 7 to 8 the timeout, byte 9 the number of listed rates,
                // then that many 4-byte values.
                if(KMPStatus == Status.Ack)
                {
                    info = returnValue[0];
                    selectedBaud = returnValue.ToInt(1, true);
                    switchTime = returnValue.ToUShort(5, true);
                    timeout = returnValue.ToUShort(7, true);

                    // Entry i starts at 10 + 4*i: with a count of 3 the values are read at offsets
                    // 10, 14 and 18, so the reply must hold at least 22 bytes.
                    for(int i=0;i < returnValue[9];i++)
                    {
                        baudRates.Add(returnValue.ToInt(10 + (4*i), true));
                    }



                }
                // HandleStatus runs for every status, after any parsing has already filled the
                // outputs.
                HandleStatus("SwitchBaudRate", KMPStatus);
            }
            finally
            {
                InternalClose();
            }
            // Runs only after finally has closed the port, so the new rate is stored once the
            // exchange at the old rate is over; if anything in the try throws, this block is
            // skipped. The thread then sleeps for switchTime milliseconds.
            if(info == 0)
            {
                _kmpCommunication.SerialSettings.Baud = selectedBaud;

                System.Threading.Thread.Sleep((int)switchTime);
            }
        }


        /// <summary>
        /// swtiches the baudrate
        /// </summary>
        /// <param name="newBaud"></param>
        public bool SwitchBaudRate(int newBaud, out byte info, out int selectedBaud, out ushort switchTime, out ushort timeout, out List<int> baudRates, out string ErrorMessage, out string StackTraceIfError)
        {
            info = 255;
            switchTime = 0;
            selectedBaud = 0;
            timeout = 0;
            baudRates = new List<int>();
            // state is assigned only on the normal path; the catch returns false directly.
            bool state;

            try
            {
                Open();
                Status KMPStatus;
                List<byte> returnValue;
                KMPStatus = _fileDownloadKmp.SwitchBaudRate(newBaud, out returnValue);
                if (KMPStatus == Status.Ack)
                {
                    info = returnValue[0];
                    selectedBaud = returnValue.ToInt(1, true);
                    switchTime = returnValue.ToUShort(5, true);
                    timeout = returnValue.ToUShort(7, true);

                    for (int i = 0; i < returnValue[9]; i++)
                    {
                        baudRates.Add(returnValue.ToInt(10 + (4 * i), true));
                    }



                }
                state = HandleStatus("SwitchBaudRate", KMPStatus, out ErrorMessage, out StackTraceIfError);
                InternalClose();
                // Here closing and switching sit inside the try. The switch depends only on info
                // being 0 after an Ack reply, not on the value HandleStatus returned.
                if (info == 0)
                {
                    _kmpCommunication.SerialSettings.Baud = selectedBaud;

                    System.Threading.Thread.Sleep((int)switchTime);
                }

            }
            catch (Exception ex)
            {
                // Closes again on the exception path; info, selectedBaud and the other outputs
                // keep whatever was parsed before the exception.
                InternalClose();
               
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                
                return false;
            }
            return state;

        }
        #endregion


      
    }
}
