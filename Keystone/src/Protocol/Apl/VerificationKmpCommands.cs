using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl {
    /// <summary>
    /// Wraps the verification commands. Values are read from the reply at fixed byte offsets, so a
    /// shorter reply throws instead of returning partial data.
    /// </summary>
    public class VerificationKmpCommands {

        static readonly ILog
            Logger = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);

        private ICommunication _kmpCommunication;


        public VerificationKmpCommands(ICommunication communication) {
            _kmpCommunication = communication;
        }

        /// <summary>
        /// Reads the pulse settings of the meter
        /// For VA only command.
        /// </summary>
        public Status PulseSetup(ref uint serNo, ref ushort up, ref ushort ft, ref ushort bt, ref byte vm,
            ref ushort pdv, ref ushort pde, ref ushort mt, ref uint rov, ref uint roe) {
            // Reads the reply as: serial number at offset 0, then ushorts at 4, 6 and 8, a byte at
            // 10, ushorts at 11, 13 and 15, and uints at 17 and 21, which makes 25 bytes.
            var aplFrame = new AplFrame(Command.VerifikationPulseSetup);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                serNo = responseAplFrame.Parameters.ToUInt(0);
                up = responseAplFrame.Parameters.ToUShort(4);
                ft = responseAplFrame.Parameters.ToUShort(6);
                bt = responseAplFrame.Parameters.ToUShort(8);
                vm = responseAplFrame.Parameters[10];
                pdv = responseAplFrame.Parameters.ToUShort(11);
                pde = responseAplFrame.Parameters.ToUShort(13);
                mt = responseAplFrame.Parameters.ToUShort(15);
                rov = responseAplFrame.Parameters.ToUInt(17);
                roe = responseAplFrame.Parameters.ToUInt(21);
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Command to perform a synchronized pulse verification test. This command can be set in 3 ways.
        /// 1. Tell the meter to use its next test value. - 0x00
        /// 2. Tell the meter to use a previously received test value. - 0x01
        /// 3. Tell the meter to use the test value in the command. - 0xFF
        /// </summary>
        public Status PulseValueSync(int timeout, uint serNo, ref byte meterMode, out uint vh,
            out uint eh) {
            var aplFrame = new AplFrame(Command.VerifikationPulseValueSync);
            aplFrame.AddParameter(serNo);
            aplFrame.AddParameter(meterMode);
            vh = 0;
            eh = 0;
            // Raises the shared link timeout only for this call. The old value is put back
            // afterwards, but this does not happen if GetData throws.
            var t = _kmpCommunication.Timeout;
            _kmpCommunication.Timeout = timeout;
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                // Values are present only when the mode byte echoed back is 0xFF. The mode is
                // written back to the caller in every Ack case.
                if (responseAplFrame.Parameters[0] == 0xFF) {
                    vh = responseAplFrame.Parameters.ToUInt(1);
                    // Check of it contains eh, in case of VA
                    if (responseAplFrame.Parameters.Count > 5) {
                        eh = responseAplFrame.Parameters.ToUInt(5);
                    }
                }
                meterMode = responseAplFrame.Parameters[0];
            }
            _kmpCommunication.Timeout = t;
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Command to perform a asynchronized pulse verification test. This command can be set in 3 ways.
        /// 1. Tell the meter to use its next test value.    - 0x00
        /// 2. Tell the meter to use a previously received test value. - 0x01
        /// 3. Tell the meter to use the test value in the command.    - 0xFF
        /// </summary>
        public Status PulseValueAsync(uint serNo, ref byte meterMode, out uint vh, out uint eh) {
            var aplFrame = new AplFrame(Command.VerifikationPulseValueAsync);
            aplFrame.AddParameter(serNo);
            aplFrame.AddParameter(meterMode);
            vh = 0;
            eh = 0;
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                // Same reply handling as PulseValueSync, but this call keeps the current link
                // timeout.
                if (responseAplFrame.Parameters[0] == 0xFF) {
                    vh = responseAplFrame.Parameters.ToUInt(1);
                    // Check of it contains eh, in case of VA
                    if (responseAplFrame.Parameters.Count > 5) {
                        eh = responseAplFrame.Parameters.ToUInt(5);
                    }
                }
                meterMode = responseAplFrame.Parameters[0];
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Gets up to 8 registers immediately.
        /// </summary>
        public Status GetRegisterImmediately(List<ushort> registerIds, out uint timestamp, List<byte> responses) {
            // The request carries the count as one byte, followed by the ids. More than 8 ids
            // throws before anything is sent.
            if (registerIds.Count > 8) {
                throw new ArgumentOutOfRangeException("Can only get 8 ids at a time");
            }
            var aplFrame = new AplFrame(Command.VerifikationGetRegisterImmediately);
            aplFrame.AddParameter((byte)registerIds.Count);
            aplFrame.AddParameter(registerIds);
            // UInt32.MaxValue is returned when no Ack arrives.
            timestamp = UInt32.MaxValue;
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                timestamp = responseAplFrame.Parameters.ToUInt(0);
                // All bytes after the 4 byte timestamp are appended to responses unparsed.
                responses.AddRange(responseAplFrame.Parameters.GetRange(4, responseAplFrame.Parameters.Count - 4));
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Gets auto adjust values.
        /// </summary>
        public Status TempAutoAdjust(uint TmTrue, uint ToTrue, byte ToT, out ushort ZeroAdj, out ushort GainAdj,
            out ushort TmMeas,
            out ushort ToMeas) {
            var aplFrame = new AplFrame(Command.VerifikationTempAutoAdjust);
            aplFrame.AddParameter(TmTrue);
            aplFrame.AddParameter(ToTrue);
            aplFrame.AddParameter(ToT);

            AplFrame responseAplFrame;
            // The out values stay 0 unless an Ack arrives. The reply holds four ushorts at offsets
            // 0, 2, 4 and 6.
            GainAdj = ZeroAdj = TmMeas = ToMeas = default(ushort);
            responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                ZeroAdj = responseAplFrame.Parameters.ToUShort(0);
                GainAdj = responseAplFrame.Parameters.ToUShort(2);
                TmMeas = responseAplFrame.Parameters.ToUShort(4);
                ToMeas = responseAplFrame.Parameters.ToUShort(6);
            }
            return responseAplFrame.Status;
        }

        public Status TempAutoPerform(byte ToT, out ushort TmMeas, out ushort ToMeas) {
            var aplFrame = new AplFrame(Command.VerifikationTempAutoPerfrom);
            aplFrame.AddParameter(ToT);
            AplFrame responseAplFrame;
            TmMeas = ToMeas = default(ushort);
            responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                TmMeas = responseAplFrame.Parameters.ToUShort(0);
                ToMeas = responseAplFrame.Parameters.ToUShort(2);
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Gets the meter status and defaults it.
        /// </summary>
        public Status DefaultInit(out ushort meterStatus) {
            var aplFrame = new AplFrame(Command.VerifikationDefaultInit);
            // 0xFFFF is returned when no Ack arrives.
            meterStatus = 0xFFFF;
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                meterStatus = responseAplFrame.Parameters.ToUShort(0);
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Gets the self test data.
        /// </summary>
        public Status SelfTest(out ushort meterStatus) {
            var aplFrame = new AplFrame(Command.VerifikationSelfTest);
            meterStatus = 0xFFFF;
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                meterStatus = responseAplFrame.Parameters.ToUShort(0);
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Sends a pulse to both pulse outputs connects to the oscilloscope and the meter counts pulses.
        /// </summary>
        public Status PulseOutTest(byte NoPulsesPin1, byte NoPulsesPin2) {
            var aplFrame = new AplFrame(Command.VerifikationPulseOutTest);
            aplFrame.AddParameter(NoPulsesPin1);
            aplFrame.AddParameter(NoPulsesPin2);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Clears the Sw log information.
        /// </summary>
        public Status ClearSWDownloadLogs() {
            var aplFrame = new AplFrame(Command.VerifikationClearSWDownloadLogs);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Writes to the LCD memory.
        /// </summary>
        public Status WriteLCDRam(ushort password, uint Address, byte NoBytes, List<byte> data) {
            var aplFrame = new AplFrame(Command.VerifikationWriteRam);
            aplFrame.AddParameter(password);
            aplFrame.AddParameter(Address);
            aplFrame.AddParameter(NoBytes);
            aplFrame.AddParameter(data);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Gets the Signal conditioning information.
        /// </summary>
        public Status GetFlowSignalCondition(out byte numberOfUnits, out byte gain, out ushort maxForward,
            out ushort maxReverse, out decimal absoluteTime) {
            var aplFrame = new AplFrame(Command.VerifikationFlowSignalCondition);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            // Every output starts as all ones, or -1 for the time, so a failed call is clearly
            // different from real readings.
            numberOfUnits = 0xFF;
            gain = 0xFF;
            maxForward = 0xFFFF;
            maxReverse = 0xFFFF;
            absoluteTime = -1;
            if (responseAplFrame.Status == Status.Ack) {
                numberOfUnits = responseAplFrame.Parameters[0];
                gain = responseAplFrame.Parameters[1];
                maxForward = responseAplFrame.Parameters.ToUShort(2);
                maxReverse = responseAplFrame.Parameters.ToUShort(4);
                var ubs = responseAplFrame.Parameters.ToUInt(6);
                // The raw count is divided by 32768, so 65536 becomes 2. Converting to decimal
                // first keeps the fraction.
                absoluteTime = Convert.ToDecimal(ubs) / 32768;
            }
            return responseAplFrame.Status;
        }
    }
}
