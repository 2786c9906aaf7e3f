/*
 * Sends heat-meter commands for historical data, clock reading and a set of setup and test
 * actions, one AplFrame per call through the shared ICommunication. History reads append reply
 * data to a caller-supplied list only when the status is Ack. GetHistRegisters decodes that data
 * into KmpRegister objects, while the other reads copy raw bytes. The year, month, day, info and
 * record-based hour reads differ only in the command they pass to the private GetHistData. The
 * remaining commands send zero or one argument and return only the reply status.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Keystone.Utilities.Log;
using Keystone.Utilities.Registers;

namespace Keystone.Protocol.Apl {
    public class HeatKmpCommands {

        static readonly ILog
            Logger = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared transport; each command here is a single GetData round trip, and this class does
        /// not retry.
        /// </summary>
        private ICommunication _kmpCommunication;

        public HeatKmpCommands(ICommunication communication) {
            _kmpCommunication = communication;
        }

        public Status GetHistRegisters(byte logId, ushort recordId, byte numberOfRecords, byte numberOfRegisters, 
            List<ushort> registerId, List<KmpRegister> registers) {
            // Both lists are checked before sending, so a null argument throws without any
            // request.
            if (registerId == null)
                throw new ArgumentNullException("registerId must not be null");
            if (registers == null)
                throw new ArgumentNullException("registers must not be null");

            var aplFrame = new AplFrame(Command.GetHistRegisters);
            aplFrame.AddParameter(logId);
            aplFrame.AddParameter(recordId);
            aplFrame.AddParameter(numberOfRecords);
            aplFrame.AddParameter(numberOfRegisters);
            // The ids go out after the count byte; numberOfRegisters is sent as given and is not
            // compared with registerId.Count.
            aplFrame.AddParameter(registerId);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                // ToKmpRegisterCounted is given numberOfRecords, and the decoded registers are
                // appended after any already in the list.
                registers.AddRange(
                    responseAplFrame.Parameters.ToKmpRegisterCounted(numberOfRecords)
                );
            }
            return responseAplFrame.Status;
        }

        /// <summary>
        /// Shared body of the record-based history reads: it sends register id, start record and
        /// record count, and on Ack appends the raw reply parameters to Values without decoding
        /// them. It leaves the null check of Values to its callers.
        /// </summary>
        private Status GetHistData(Command cId, ushort registerId, ushort record, byte numberOfRecords, 
            List<byte> Values) {
            var aplFrame = new AplFrame(cId);
            aplFrame.AddParameter(registerId);
            aplFrame.AddParameter(record);
            aplFrame.AddParameter(numberOfRecords);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                Values.AddRange(responseAplFrame.Parameters);
            }

            return responseAplFrame.Status;
        }

        public Status GetHistYearData(ushort registerId, ushort record, byte numberOfRecords, 
            List<byte> Values) {
            // Checking here makes a null list fail before the request is sent; in GetHistData it
            // would fail only after an Ack reply, when AddRange runs.
            if (Values == null) {
                throw new ArgumentNullException("Values cannot be null");
            }
            return GetHistData(Command.GetHistYearDate, registerId, record, numberOfRecords, 
            Values);
        }

        public Status GetHistMonthData(ushort registerId, ushort record, byte numberOfRecords, 
            List<byte> Values) {
            if (Values == null) {
                throw new ArgumentNullException("Values cannot be null");
            }
            return GetHistData(Command.GetHistMonthData, registerId, record, numberOfRecords, 
                Values);
        }

        public Status GetHistDayData(ushort registerId, ushort record, byte numberOfRecords, 
            List<byte> Values) {
            if (Values == null) {
                throw new ArgumentNullException("Values cannot be null");
            }
            return GetHistData(Command.GetHistDayData, registerId, record, numberOfRecords, 
                Values);
        }

        public Status GetHistInfoData(ushort registerId, ushort record, byte numberOfRecords, 
            List<byte> Values) {
            if (Values == null) {
                throw new ArgumentNullException("Values cannot be null");
            }
            return GetHistData(Command.GetHistInfoData, registerId, record, numberOfRecords, 
                Values);
        }

        public Status GetHistHourData(ushort registerId, ushort record, byte numberOfRecords, 
            List<byte> Values) {
            if (Values == null) {
                throw new ArgumentNullException("Values cannot be null");
            }
            // Uses the same command as the timestamp overload below, but the third field here is a
            // byte record count.
            return GetHistData(Command.GetHistHourHour, registerId, record, numberOfRecords, 
                Values);
        }

        /// <summary>
        /// The overload is chosen by argument type: a byte third argument selects the record-based
        /// version above, and a ushort selects this one. This version sends two ushort timestamps
        /// after the register id.
        /// </summary>
        public Status GetHistHourData(ushort registerId, ushort timestamp1, ushort timestamp2, 
            List<byte> Values) {
            if (Values == null) {
                throw new ArgumentNullException("Values cannot be null");
            }
            var aplFrame = new AplFrame(Command.GetHistHourHour);
            aplFrame.AddParameter(registerId);
            aplFrame.AddParameter(timestamp1);
            aplFrame.AddParameter(timestamp2);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                Values.AddRange(responseAplFrame.Parameters);
            }

            return responseAplFrame.Status;
        }

        /// <summary>
        /// Sends xDate through the int overload of AddParameter; only the reply status is used.
        /// </summary>
        public Status SetXday(int xDate) {
            var aplFrame = new AplFrame(Command.SetXday);
            aplFrame.AddParameter(xDate);

            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            return responseAplFrame.Status;
        }

        /// <summary>
        /// Takes no arguments; any reply parameters are ignored, as in the other command-only
        /// methods below.
        /// </summary>
        public Status Set2400Baud() {
            var aplFrame = new AplFrame(Command.Set2400Baud);

            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            return responseAplFrame.Status;
        }

        public Status SetInA(int inA) {
            var aplFrame = new AplFrame(Command.SetInA);
            aplFrame.AddParameter(inA);

            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            return responseAplFrame.Status;
        }

        public Status SetInB(int inB) {
            var aplFrame = new AplFrame(Command.SetInB);
            aplFrame.AddParameter(inB);

            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            return responseAplFrame.Status;
        }

        /// <summary>
        /// On Ack the clock bytes are appended raw to Values, which must then be non-null.
        /// </summary>
        public Status GetRTC(List<byte> Values) {
            var aplFrame = new AplFrame(Command.GetRTC);

            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                Values.AddRange(responseAplFrame.Parameters);
            }

            return responseAplFrame.Status;
        }

        public Status StartTemp() {
            var aplFrame = new AplFrame(Command.StartTemp);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        public Status SetDispCALL() {
            var aplFrame = new AplFrame(Command.SetDispCALL);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        public Status SetDispOK() {
            var aplFrame = new AplFrame(Command.SetDispOK);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        /// <summary>
        /// numberOfAutos goes out as a single byte.
        /// </summary>
        public Status StartAutoIntegration(byte numberOfAutos) {
            var aplFrame = new AplFrame(Command.AutoInteg);
            aplFrame.AddParameter(numberOfAutos);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        /// <summary>
        /// p1p2 is passed as an int, like the values of SetInA and SetInB.
        /// </summary>
        public Status SetP1P2(int p1p2) {
            var aplFrame = new AplFrame(Command.SetP1P2);
            aplFrame.AddParameter(p1p2);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }

        public Status StartAutoDetectCCC() {
            var aplFrame = new AplFrame(Command.StartAutoDetectCCC);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            return responseAplFrame.Status;
        }
    }
}
