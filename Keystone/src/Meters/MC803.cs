/*
 * Wraps a meter connection at basic address 0x3F in public calls that mostly follow one pattern:
 * open the port, run one command through a helper object, turn the returned Status into a bool and
 * message with HandleStatus, then close the port. The four helpers built in the constructor and
 * the inherited general commands all wrap the same base _kmpCommunication object, so they share
 * its port and address. Seven calls catch any exception, close the port and report the exception's
 * message and stack trace through out strings. WriteEeprom and ResetDataLogger close in a finally
 * block instead and let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using Keystone.Ports;
using Keystone.Protocol;
using Keystone.Protocol.Apl;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;

namespace Keystone.Meters
{
    /// <summary>
    /// Meter client addressed on basic address 0x3F. Each public call opens the port and closes it
    /// again when done.
    /// </summary>
    public class MC803 : KeystoneBaseModule
    {
        /// <summary>
        /// Command helper used by StartAutoDetectCCC; like the other helpers it is built on the
        /// shared _kmpCommunication object.
        /// </summary>
        protected HeatKmpCommands _heatKmp;
        /// <summary>
        /// Built in the constructor but not called by any method in this class.
        /// </summary>
        protected FileDownloadKmpCommands _fileDownloadKmp;
        /// <summary>
        /// Sends the JSON request in GetData(string) and returns the JSON answer text.
        /// </summary>
        protected JsonToKmpCommands _jsonToKmp;
        /// <summary>
        /// Serves GetLogConfiguration, both log readouts and SetHideLoggers.
        /// </summary>
        protected CompressedLoggerReadoutKmpCommands _logCommands;

        /// <summary>
        /// Port settings, retry count, timeout and the native serial object go straight to the base
        /// class; stop bits default to two and the log factory to null.
        /// </summary>
        public MC803(string port, int BaudRate, uint Retries, int timeout, INativeSerial nativeSerial, StopBits stopbits = StopBits.Two, Func<Type, ILog> type = null) :
            base(port, BaudRate, Retries, timeout, nativeSerial, stopbits, type)
        {
            // The address is set on the shared communication object before any helper that wraps
            // it is created.
            this._kmpCommunication.SetBasicAddress(0x3F);
            _heatKmp = new HeatKmpCommands(this._kmpCommunication);
            _fileDownloadKmp = new FileDownloadKmpCommands(this._kmpCommunication);
            _jsonToKmp = new JsonToKmpCommands(this._kmpCommunication);
            _logCommands = new CompressedLoggerReadoutKmpCommands(this._kmpCommunication);
        }

        /// <summary>
        /// Writes a byte list to meter EEPROM in consecutive frames under one open port, so each
        /// frame's status is handled before the next is sent.
        /// </summary>
        public void WriteEeprom(UInt16 Password, UInt16 StartAddress, List<byte> EepromValues)
        {
            Open();
            try
            {
            // Ceiling division into frames of 64 bytes. For example 130 bytes give 3 frames: 64,
            // 64 and 2. An empty list gives one frame whose GetRange(0,0) is empty.
            int totalFrames = 1 + (EepromValues.Count - 1) / 64;
            // Counts down by 64 per full frame, so the branch below can tell a full frame from the
            // last partial one; a length that is an exact multiple of 64, such as 128, gives two
            // full frames and never reaches the else branch.
            int valuesLeftToUpdate = EepromValues.Count;
            for (int i = 0; i < totalFrames; i++)
            {
                if (valuesLeftToUpdate >= 64)
                {
                    // The address goes up 64 per frame. Casting to ushort wraps if StartAddress
                    // plus the length goes past 0xFFFF.
                    var st1 = _generalKmpCommands.WriteEeprom(Password, (ushort)(StartAddress + (i * 64)), EepromValues.GetRange((i * 64), 64));
                    // Status is not returned here. Whether an error stops the remaining frames
                    // depends on HandleStatus, and no rollback is done for frames already written.
                    HandleStatus("WriteEeprom", st1);
                    valuesLeftToUpdate -= 64;
                }
                else
                {
                    // Final short frame: for 130 bytes this is i = 2, writing 2 bytes from index
                    // 128 at StartAddress + 128.
                    var st2 = _generalKmpCommands.WriteEeprom(Password, (ushort)(StartAddress + (i * 64)), EepromValues.GetRange((i * 64), valuesLeftToUpdate));
                    HandleStatus("WriteEeprom", st2);
                }
            }
            }
            finally
            {
                // Runs even if a frame write or HandleStatus throws, so the port is not left open
                // when the exception propagates.
                InternalClose();
            }
        }

        /// <summary>
        /// Casts the enum to its ushort register ID and hands the read to the base class, which
        /// does the port handling.
        /// </summary>
        public new void GetRegister(MC803Registers registerId, out KmpRegister register)
        {
            base.GetRegister((ushort)registerId, out register);
        }
        /// <summary>
        /// Same cast, but uses the base overload that reports failure through the return value and
        /// out strings.
        /// </summary>
        public new bool GetRegister(MC803Registers registerId, out KmpRegister register, out string errorMessage, out string StackTraceIfError)
        {
            return base.GetRegister((ushort)registerId, out register, out errorMessage, out StackTraceIfError);
        }

        /// <summary>
        /// Sends one JSON text request and returns the meter's reply as text in answer.
        /// </summary>
        public bool GetData(string request, out string answer, out string ErrorMessage, out string StackTraceIfError)
        {
            // The out value must be assigned before the catch block can return false, so it starts
            // as an empty string.
            answer = "";
            bool Status = false;
            try
            {
                Open();

                Status st;

                st = _jsonToKmp.GetData(request, out answer);
                Status = HandleStatus("GetData", st, out ErrorMessage, out StackTraceIfError);

                // Closing happens inside the try so the normal path reaches it only after
                // HandleStatus has produced the result.
                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return Status;
        }

        /// <summary>
        /// Resets the data logger with a single register write and reports the outcome as a bool
        /// plus message.
        /// </summary>
        public bool ResetDataLogger(out string ErrorMessage, out string StackTraceIfError)
        {
            UInt16 VariableID = 0;

            // Writes a fixed 7-byte block to RAM address 232 with variable ID 0. The meaning of
            // the bytes is set by the meter, and they have to stay in this order.
            ushort RAMAddress = 232;
            List<byte> RawRegisterValue = new List<byte>();
            RawRegisterValue.Add(0x33);
            RawRegisterValue.Add(0x04);
            RawRegisterValue.Add(0x00);
            RawRegisterValue.AddRange(new List<byte>() { 0x00, 0x00, 0x00, 0x00 });

            // There is no catch block, so a communication exception here reaches the caller; the
            // port is still closed.
            bool Status;
            Open();
            try
            {
                var retunvall = _generalKmpCommands.PutRegister(VariableID, RAMAddress, RawRegisterValue);
                Status = HandleStatus("ResetDataLogger", retunvall, out ErrorMessage, out StackTraceIfError);
            }
            finally
            {
                InternalClose();
            }
            return Status;
        }

        public bool GetLogConfiguration(byte LoggerType, out byte dueDateFormat1, out UInt16 dueDate1, out byte dueDateFormat2, out UInt16 dueDate2, out byte maxIntervalRecordsFormat, out byte maxIntervalRecords, out byte intervalFormat, out byte interval, out UInt16 depth, out List<UInt16> arrRegisterIds, out string errorMessage, out string StackTraceIfError)
        {
            // Every out value gets a default first because the catch block returns without the
            // command having set them.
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

            bool Status = false;
            try
            {
                Open();

                Status st;

                // The command object writes straight into this method's out parameters, so on
                // success the caller sees its values, and on an exception they may already be
                // partly overwritten.
                st = _logCommands.GetLogConfiguration(LoggerType,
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
                // The bool result comes only from HandleStatus; the configuration values are
                // returned even when it reports failure.
                Status = HandleStatus("GetLogConfiguration", st, out errorMessage, out StackTraceIfError);


                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return Status;
        }

        /// <summary>
        /// Reads log entries for the given register IDs starting from an absolute log ID, returning
        /// them as the nested list filled by the command object.
        /// </summary>
        public bool GetLogIdPastAbs(Byte loggerType, List<UInt16> arrRegisterIds, uint fromLogID, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out string errorMessage, out string StackTraceIfError)
        {
            arrArrRegisters = new List<List<KmpRegister>>();
            // The chained assignment sets all three outputs to zero.
            firstLogIDInResponse = (latestLogIDInLogger = (info = 0));

            bool Status = false;
            try
            {
                Open();

                Status st;

                st = _logCommands.GetLogIdPastAbs(loggerType, arrRegisterIds, fromLogID, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
                Status = HandleStatus("GetLogIdPastAbs", st, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return Status;
        }

        public bool GetLogLastEntryPastAbs(Byte loggerType, List<UInt16> arrRegisterIds, UInt16 logEntryOffset, ushort numberOfEntriesToRead, out List<List<KmpRegister>> arrArrRegisters, out uint firstLogIDInResponse, out uint latestLogIDInLogger, out ushort info, out string errorMessage, out string StackTraceIfError)
        {
            // Same defaults as GetLogIdPastAbs, but written as separate assignments.
            arrArrRegisters = new List<List<KmpRegister>>();
            firstLogIDInResponse = 0;
            latestLogIDInLogger = 0;
            info = 0;

            bool Status = false;
            try
            {
                Open();

                Status st;

                // Differs from GetLogIdPastAbs only in passing a UInt16 entry offset in place of a
                // uint starting log ID.
                st = _logCommands.GetLogLastEntryPastAbs(loggerType, arrRegisterIds, logEntryOffset, numberOfEntriesToRead, out arrArrRegisters, out firstLogIDInResponse, out latestLogIDInLogger, out info);
                Status = HandleStatus("GetLogLastEntryPastAbs", st, out errorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                errorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return Status;
        }

        /// <summary>
        /// Reads several registers in one request and splits the flat reply into KmpRegister items.
        /// </summary>
        public bool GetData(List<UInt16> arrRegisterIds, out List<KmpRegister> arrRegisters, out string errorMessage, out string StackTraceIfError)
        {
            // On failure arrRegisters stays the empty list created here, never null.
            bool Status = false;
            arrRegisters = new List<KmpRegister>();
            try
            {
                Open();

                // The command fills this list in place with the raw reply bytes.
                var registers = new List<byte>();

                Status = HandleStatus("GetData", _generalKmpCommands.GetRegister(arrRegisterIds, registers), out errorMessage, out StackTraceIfError);

                // The reply is parsed only when HandleStatus reported success; otherwise the raw
                // bytes are dropped.
                if (Status)
                {
                    for (int i = 0; i < registers.Count;)
                    {
                        KmpRegister register = KmpExtentions.ToRegister(registers, i);
                        arrRegisters.Add(register);
                        // Each record is 5 header bytes followed by its value bytes. For example a
                        // 4-byte value moves i forward by 9. A truncated reply would make
                        // ToRegister read past the end.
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
            return Status;
        }

        /// <summary>
        /// Sends the auto-detect start command through the heat helper and returns only whether the
        /// meter accepted it.
        /// </summary>
        public bool StartAutoDetectCCC(out string ErrorMessage, out string StackTraceIfError)
        {
            bool Status = false;
            try
            {
                Open();

                Status st;

                st = _heatKmp.StartAutoDetectCCC();
                Status = HandleStatus("StartAutoDetectCCC", st, out ErrorMessage, out StackTraceIfError);

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }

            return Status;
        }

        public bool SetHideLoggers(bool HideLoggers, out string ErrorMessage, out string StackTraceIfError)
        {
            bool Status = false;

            // Any true value is sent as 0x01.
            byte bytHideLoggers = (HideLoggers ? (byte)0x01 : (byte)0);
            // Receives the meter's acknowledgement byte from SetHideLoggers.
            byte bytHideLoggersAccepted = 0;

            try
            {
                Open();

                Status st;

                st = _logCommands.SetHideLoggers(bytHideLoggers, out bytHideLoggersAccepted);
                Status = HandleStatus("SetHideLoggers", st, out ErrorMessage, out StackTraceIfError);
                // A transport success can still be a rejection. Only an acknowledgement of exactly
                // 0x01 counts as accepted.
                if (Status &&
                    bytHideLoggersAccepted != 0x01)
                {
                    Status = false;
                    // StackTraceIfError keeps whatever HandleStatus set, since no exception was
                    // involved in the rejection.
                    ErrorMessage = "SetHideLoggers request rejected";
                }

                InternalClose();
            }
            catch (Exception ex)
            {
                InternalClose();
                ErrorMessage = ex.Message;
                StackTraceIfError = ex.StackTrace;
                return false;
            }
            return Status;
        }
    }
}
