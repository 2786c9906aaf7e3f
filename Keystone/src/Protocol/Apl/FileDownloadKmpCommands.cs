/*
 * Sends the file-download commands of the meter protocol, one request per call. Each public method
 * builds an AplFrame for its command, appends its arguments as parameters in a fixed order, sends
 * it through the shared ICommunication with GetData, and reads result bytes from the response only
 * when the status is Ack. Every method except Authenticate returns the response status unchanged,
 * so callers must check it before trusting out values; otherwise those values keep their 0xFF or
 * 0xFFFF placeholders. No session state is kept between calls. The caller's session id ties the
 * prepare, write, verify, execute and abort requests together, and the class enforces no order
 * among them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl {
    public class FileDownloadKmpCommands {

        static readonly ILog
            Logger = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Transport used by every command; GetData returns the reply frame, which each method
        /// inspects directly.
        /// </summary>
        private ICommunication _kmpCommunication;

        public FileDownloadKmpCommands(ICommunication communication) {
            _kmpCommunication = communication;
        }

        public Status GetNonce(byte keyType, List<byte> nOnce) {
            var aplFrame = new AplFrame(Command.FileDownloadGetNonce);
            aplFrame.AddParameter(keyType);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            // Nonce bytes are taken only when the reply echoes this command, is Ack, carries 0x00
            // in byte 0 and echoes keyType in byte 1. Otherwise nOnce is left as it was while an
            // Ack status can still be returned, so Ack alone does not prove a nonce was appended.
            if (responseAplFrame.Command == Command.FileDownloadGetNonce && responseAplFrame.Status == Status.Ack && responseAplFrame.Parameters[0] == 0x00 && keyType == responseAplFrame.Parameters[1]) {
                // Appends exactly four bytes, from offsets 2 through 5, to whatever nOnce already
                // holds.
                nOnce.AddRange(responseAplFrame.Parameters.GetRange(2, 4));
            }
            return responseAplFrame.Status;
        }

        public Status Authenticate(byte keyType, List<byte> nOnce, AplFrame embeddedCmd) {

            return Status.Nack;
        }

        public Status FilePrepareDownload(uint sessionId, uint partyId, byte fileType, uint fileSize,
            ushort blockSize, out byte downloadStatus) {
            // Placeholder returned when the reply is not Ack.
            downloadStatus = 0xFF;
            var aplFrame = new AplFrame(Command.FileDownloadFilePrepare);
            // The order of these AddParameter calls is the request layout: session id, party id,
            // file type, file size, block size.
            aplFrame.AddParameter(sessionId);
            aplFrame.AddParameter(partyId);
            aplFrame.AddParameter(fileType);
            aplFrame.AddParameter(fileSize);
            aplFrame.AddParameter(blockSize);

            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                downloadStatus = responseAplFrame.Parameters[0];
            }

            return responseAplFrame.Status;
        }

        public Status FileWrite(uint sessionId, ushort blockId, List<byte> fileData, out byte writeStatus) {
            writeStatus = 0xFF;
            var aplFrame = new AplFrame(Command.FileDownloadFileWrite);
            aplFrame.AddParameter(sessionId);
            aplFrame.AddParameter(blockId);
            // Block bytes follow the session and block ids; their length is not checked against
            // the block size given to FilePrepareDownload.
            aplFrame.AddParameter(fileData);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                writeStatus = responseAplFrame.Parameters[0];
            }
            return responseAplFrame.Status;
        }

        public Status VerifyData(uint sessionId, List<ushort> missingBlocks, out byte verifyDataStatus, out ushort totalMissing) {
            // Checked before sending, so a null list throws without any request reaching the
            // meter.
            if (missingBlocks == null) {
                throw new ArgumentNullException("missingBlocks must not be null");
            }
            verifyDataStatus = 0xFF;
            totalMissing = 0xFFFF;
            var aplFrame = new AplFrame(Command.FileDownloadFileVerifyData);
            aplFrame.AddParameter(sessionId);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                verifyDataStatus = responseAplFrame.Parameters[0];
                // Block details are parsed only when the status byte is 0x00; otherwise
                // totalMissing stays 0xFFFF and missingBlocks is unchanged.
                if (verifyDataStatus == 0x00) {
                    totalMissing = responseAplFrame.Parameters.ToUShort(1);
                    // Byte 3 counts the 2-byte block ids that follow from offset 4; a count of 3,
                    // for example, reads ids at 4, 6 and 8. totalMissing is a separate field read
                    // from offsets 1 and 2, and the ids are appended to the caller's list.
                    for (int i = 0, pos = 4; i < responseAplFrame.Parameters[3]; i++, pos += 2) {
                        missingBlocks.Add(responseAplFrame.Parameters.ToUShort(pos));
                    }
                }
            }
            return responseAplFrame.Status;
        }

        public Status ExecuteProgramming(uint sessionId, uint partyId, byte fileType, List<byte> MAC,
            out byte executeInfo) {
            executeInfo = 0xFF;
            var aplFrame = new AplFrame(Command.FileDownloadFileExecuteProgramming);
            aplFrame.AddParameter(sessionId);
            aplFrame.AddParameter(partyId);
            aplFrame.AddParameter(fileType);
            // A MAC whose length is not 16 is replaced by 16 zero bytes, so the request always
            // carries a 16-byte field.
            if (MAC.Count != 16) {
                for (int i = 0; i < 16; i++) {
                    aplFrame.AddParameter((byte) 0x00);
                }
            }
            else {
                aplFrame.AddParameter(MAC);
            }
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);

            if (responseAplFrame.Status == Status.Ack) {
                executeInfo = responseAplFrame.Parameters[0];
            }
            return responseAplFrame.Status;
        }

        public Status DownloadAbort(uint sessionId, out byte downloadStatus) {
            downloadStatus = 0xFF;
            var aplFrame = new AplFrame(Command.FileDownloadAbortDownload);
            aplFrame.AddParameter(sessionId);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                downloadStatus = responseAplFrame.Parameters[0];
            }
            return responseAplFrame.Status;
        }

        public Status SwitchBaudRate(int newBaud, out List<byte> values) {
            values = new List<byte>();
            var aplFrame = new AplFrame(Command.FileDownloadSwitchBaudRate);
            aplFrame.AddParameter(newBaud);
            var responseAplFrame = _kmpCommunication.GetData(aplFrame);
            if (responseAplFrame.Status == Status.Ack) {
                // values is a fresh list on each call, so it is empty unless the reply is Ack; in
                // that case it holds every response parameter, uninterpreted.
                values.AddRange(responseAplFrame.Parameters);
            }
            return responseAplFrame.Status;
        }
    }
}
