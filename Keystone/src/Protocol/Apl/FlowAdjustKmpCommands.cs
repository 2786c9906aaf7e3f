/*
 * Writes and reads flow-adjustment data and legal-event data on a meter. The two Set methods
 * reject arguments of the wrong shape before building a frame. They then report Ack only when the
 * reply echoes the requested AID in byte 0 and sets bit 0 of byte 1. The two Read methods decode
 * one shared reply layout: the AID at byte 0, four 4-byte values at offsets 1, 5, 9 and 13 into
 * rList, a 16-byte ASCII user id at 17, then 2-byte adjustment points from 33 into apList. The
 * legal-event reply ends with one extra eb byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl {
    public class FlowAdjustKmpCommands {
        static readonly ILog
            Logger = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);

        private ICommunication _kmpCommunication;

        public FlowAdjustKmpCommands(ICommunication communication) {
            _kmpCommunication = communication;
        }

        public Status SetAdjustment(ushort password, byte AID, string UserID, List<ushort> adjustmentPoints) {
            // Shape checks run before any request, so wrong input throws and nothing is sent.
            if (adjustmentPoints.Count != 15) {
                throw new ArgumentOutOfRangeException("Adjustmentpoints Must be a list of 15 points");
            }
            if (UserID.Length != 16) {
                throw new ArgumentException("UserID must be 16 bytes");
            }

            var aplFrame = new AplFrame(Command.FlowAdjustmentSetAdjustment);
            aplFrame.AddParameter(password);
            aplFrame.AddParameter(AID);
            // Each char is narrowed to its low byte, so the 16 characters checked above become
            // exactly 16 bytes.
            aplFrame.AddParameter(UserID.ToCharArray().Select(c => (byte) c).ToArray().ToList());
            // The 15 points follow in list order as 2-byte values.
            aplFrame.AddParameter(adjustmentPoints);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                // A transport Ack becomes Nack unless bit 0 of byte 1 is set and byte 0 matches
                // AID, so a reply for a different AID counts as failure.
                if ((responseAplFrame.Parameters[1] & 0x01) == 1
                    && AID == responseAplFrame.Parameters[0]) {
                    return Status.Ack;
                }
                return Status.Nack;
            }
            return responseAplFrame.Status;
        }

        public Status ReadAdjustment(byte AID, ref string UserId, List<uint> rList, List<ushort> apList) {
            var aplFrame = new AplFrame(Command.FlowAdjustmentReadAdjustment);
            aplFrame.AddParameter(AID);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                // A reply naming another AID gives Nack and leaves UserId, rList and apList
                // untouched.
                if (AID == responseAplFrame.Parameters[0]) {
                    rList.Add(responseAplFrame.Parameters.ToUInt(1));
                    rList.Add(responseAplFrame.Parameters.ToUInt(5));
                    rList.Add(responseAplFrame.Parameters.ToUInt(9));
                    rList.Add(responseAplFrame.Parameters.ToUInt(13));
                    UserId = Encoding.ASCII.GetString(responseAplFrame.Parameters.GetRange(17, 16).ToArray());
                    // Every 2-byte pair from offset 33 to the end is read as a point; a 63-byte
                    // reply, for example, gives 15 points at offsets 33 through 61.
                    for (var i = 33; i < responseAplFrame.Parameters.Count; i += 2) {
                        apList.Add(responseAplFrame.Parameters.ToUShort(i));
                    }
                    return Status.Ack;
                }
                return Status.Nack;
            }
            return responseAplFrame.Status;
        }

        public Status SetLegalEvent(ushort password, byte AID, string UserID, List<ushort> adjustmentPoints,
            byte eb) {
            if (adjustmentPoints.Count != 15) {
                throw new ArgumentOutOfRangeException("Adjustmentpoints Must be a list of 15 points");
            }
            if (UserID.Length != 16) {
                throw new ArgumentException("UserID must be 16 bytes");
            }

            var aplFrame = new AplFrame(Command.FlowAdjustmentSetLegalEvent);
            aplFrame.AddParameter(password);
            aplFrame.AddParameter(AID);
            aplFrame.AddParameter(UserID.ToCharArray().Select(c => (byte) c).ToArray().ToList());
            aplFrame.AddParameter(adjustmentPoints);
            // eb is the only field beyond SetAdjustment's layout and goes last, as one byte.
            aplFrame.AddParameter(eb);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                if ((responseAplFrame.Parameters[1] & 0x01) == 1
                    && AID == responseAplFrame.Parameters[0]
                    ) {
                    return Status.Ack;
                }
                return Status.Nack;
            }
            return responseAplFrame.Status;
        }

        public Status ReadLegalEvent(byte AID, ref string UserId, List<uint> rList, List<ushort> apList, out byte eb) {
            var aplFrame = new AplFrame(Command.FlowAdjustmentReadLegelEvent);
            aplFrame.AddParameter(AID);
            // Set before sending so that eb has a value on every return path.
            eb = 0xFF;
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                if (AID == responseAplFrame.Parameters[0]) {
                    rList.Add(responseAplFrame.Parameters.ToUInt(1));
                    rList.Add(responseAplFrame.Parameters.ToUInt(5));
                    rList.Add(responseAplFrame.Parameters.ToUInt(9));
                    rList.Add(responseAplFrame.Parameters.ToUInt(13));
                    UserId = Encoding.ASCII.GetString(responseAplFrame.Parameters.GetRange(17, 16).ToArray());
                    // Stopping two bytes short keeps the trailing eb out of apList; a 64-byte
                    // reply, for example, gives points at 33 through 61 and eb at 63.
                    for (var i = 33; i < responseAplFrame.Parameters.Count - 2; i += 2) {
                        apList.Add(responseAplFrame.Parameters.ToUShort(i));
                    }
                    eb = responseAplFrame.Parameters[responseAplFrame.Parameters.Count - 1];
                    return Status.Ack;
                }
                return Status.Nack;
            }
            return responseAplFrame.Status;
        }
    }
}
