/*
 * Reads records from a meter log in one request and splits the reply into per-record register
 * lists. It also returns the last-record id, the newest-record id and an info byte through ref
 * parameters.
 */
using System.Collections.Generic;
using Keystone.Utilities.Registers;

namespace Keystone.Protocol.Apl {
    public class LoggerCommands {
        private ICommunication _kmpCommunication;

        public LoggerCommands(ICommunication kmpCommunication) {
            _kmpCommunication = kmpCommunication;
        }

        public Status GetLogIdPresent(byte logId, List<ushort> registerIds, byte noOfRecords, 
            ushort fromRecordId, ref ushort lastRecordId, ref ushort newestRecordId, ref byte info, 
            ref List<List<KmpRegister>> kmpRegisters) {
            var aplFrame = new AplFrame(Command.GetLogIdPresent);
            aplFrame.AddParameter(logId);
            aplFrame.AddParameter((byte) registerIds.Count);
            aplFrame.AddParameter(registerIds);
            aplFrame.AddParameter(noOfRecords);
            aplFrame.AddParameter((byte) 0x80);
            aplFrame.AddParameter(fromRecordId);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                // Byte 1 gives the number of registers per record; their headers start at offset
                // 4.
                var kmpRegisterCount = responseAplFrame.Parameters[1];
                var i = 9;
                var j = 5;
                var k = 5;
                // The last five bytes are a trailer; with 40 parameters, for example, the last
                // record id is at 35, the newest at 37 and info at 39.
                lastRecordId = responseAplFrame.Parameters.ToUShort(responseAplFrame.Parameters.Count - 5);
                newestRecordId = responseAplFrame.Parameters.ToUShort(responseAplFrame.Parameters.Count - 3);
                info = responseAplFrame.Parameters[responseAplFrame.Parameters.Count - 1];

                // Records are read while k is below the trailer, so the number of lists added
                // depends on the reply length, not on noOfRecords.
                for (var j1 = 0; k < (responseAplFrame.Parameters.Count - 5); j1++) {
                    kmpRegisters.Add(new List<KmpRegister>());
                    // Each header is a 2-byte id followed by three bytes, the one at l+3 giving
                    // the value length. The first record's values follow the header at l+5; later
                    // records reuse these headers and take their values at that length plus k.
                    for (var l = 4; l < (4 + (i*kmpRegisterCount)); l += i) {
                        kmpRegisters[j1].Add(
                            new KmpRegister(responseAplFrame.Parameters.ToUShort(l),
                                responseAplFrame.Parameters[l + 2],
                                responseAplFrame.Parameters[l + 3], responseAplFrame.Parameters[l + 4],
                                responseAplFrame.Parameters.GetRange(j1 == 0 ? l + 5 : responseAplFrame.Parameters[l + 3] + k,
                                    responseAplFrame.Parameters[l + 3]), true));
                        // Stride to the next header: 5 plus the value length, for example 9 for a
                        // 4-byte value.
                        i = (j + responseAplFrame.Parameters[l + 3]);
                        if (j1 > 0) {
                            k += responseAplFrame.Parameters[l + 3];
                        }
                    }
                    if (j1 > 0) {
                        k += 2;
                    }
                    else {
                        // For example, one 4-byte register moves k from 5 to 5 + 9 + 1 = 15.
                        k += (i*kmpRegisterCount) + 1;
                    }
                }
            }
            return responseAplFrame.Status;
        }
    }
}
