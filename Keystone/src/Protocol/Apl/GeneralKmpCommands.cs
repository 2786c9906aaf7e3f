/*
 * Builds application-layer frames for the general meter commands and exchanges them one at a time
 * through the communication object's GetData. GetData returns a response that carries a Status and
 * parameter bytes. Simple commands send a single frame and return the response status, copying
 * parameters into the caller's list only on Ack. Memory reads and writes, and multi-register
 * reads, are cut into chunks by the SplitFrames overloads or an inline loop. The chunks are sent
 * in order, and sending stops at the first non-Ack response, whose status is returned. Read
 * results are appended to the caller's list chunk by chunk, so a failure leaves the data of the
 * acknowledged chunks in place.
 */
using System.Collections.Generic;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Apl
{
    public class GeneralKmpCommands
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(GeneralKmpCommands));
        /// <summary>
        /// Every method sends its frames through this object and waits for each GetData response
        /// before sending the next frame.
        /// </summary>
        private ICommunication _kmpCommunication;

        /// <summary>
        /// Largest number of data bytes per memory read or write frame; the chunk length is sent as
        /// a single byte.
        /// </summary>
        public int ChunkSize { get; } = 64;
        /// <summary>
        /// Largest number of register ids per GetRegister frame.
        /// </summary>
        public int RegisterChunkSize { get; } = 10;

        public GeneralKmpCommands(ICommunication communication)
        {
            _kmpCommunication = communication;
        }

        public Status PreAmble()
        {
            var aplframe = new AplFrame(Command.GetType);

            // Runs the transport's preamble step first, then sends a GetType request; only the
            // status of the request is kept and its parameters are discarded.
            _kmpCommunication.PreAmble();
            var result = _kmpCommunication.GetData(aplframe);


            return result.Status;
        }

        public Status GetType(List<byte> Values)
        {
            var aplframe = new AplFrame(Command.GetType);

            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                // Parameters are appended to whatever the list already holds; on any other status
                // the list is left unchanged.
                Values.AddRange(result.Parameters);
            }

            return result.Status;
        }

        public Status GetSerialNumber(List<byte> Values)
        {
            var aplframe = new AplFrame(Command.GetSerialNo);

            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                Values.AddRange(result.Parameters);
            }

            return result.Status;
        }

        public Status WriteEeprom(ushort password, ushort startAddress, List<byte> data)
        {
            var nFrames = 1 + (data.Count - 1) / ChunkSize;
            var sizeLeft = data.Count;
            var frames = new List<AplFrame>();
            // Each write frame carries the password, a two-byte address and a length byte ahead of
            // its data chunk, built by the SplitFrames overload that takes a data list.
            frames = SplitFrames(startAddress, password, ChunkSize, Command.WriteEeprom, data);

            // SplitFrames returns at least one frame even for empty data, so this initial value is
            // always replaced by a real response status.
            var result = Status.None;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                // Stops at the first chunk that is not acknowledged; chunks sent before it have
                // already been written, and i is the count of acknowledged frames that is logged.
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Writing Eeprom failed after writing {0} number of frames", i);
                    break;
                }
            }

            return result;
        }

        public Status ReadEeprom(ushort startaddress, byte numberofbytes, List<byte> values)
        {
            int nFrames = 1 + (numberofbytes - 1) / ChunkSize;
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = numberofbytes;
            // numberofbytes is a byte, so at most 255 bytes are requested, in up to four 64-byte
            // frames; e.g. 150 bytes gives frames of 64, 64 and 22 bytes.
            frames = SplitFrames(startaddress, numberofbytes, ChunkSize, Command.ReadEeprom);

            var result = Status.None;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Reading Eeprom failed after writing {0} number of frames", i);
                    break;
                }
                // Each acknowledged reply's parameters are appended in frame order, so values ends
                // up in address order; after a failure it keeps the chunks already read.
                values.AddRange(resp.Parameters);
            }

            return result;
        }

        /// <summary>
        /// Builds read requests in which each frame holds the chunk start address as two bytes and
        /// the chunk length as one byte. The frame count is 1 + (byteSize - 1) / splitSize, which
        /// rounds up; byteSize 0 gives one frame of length 0 because integer division truncates
        /// toward zero.
        /// </summary>
        private List<AplFrame> SplitFrames(ushort startAddr, int byteSize, int splitSize, Command cmd)
        {
            var nFrames = 1 + (byteSize - 1) / splitSize;
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = byteSize;

            for (var i = 0; i < nFrames; i++)
            {
                var frame = new AplFrame(cmd);
                // Chunk i starts i * splitSize bytes past startAddr; the sum is cast to 16 bits,
                // so it wraps past 0xFFFF.
                frame.AddParameter((ushort) (startAddr + (i*splitSize)));
                // Full chunks use splitSize, and only the last chunk can be shorter, taking what
                // remains in sizeLeft.
                if (sizeLeft >= splitSize)
                {
                    frame.AddParameter((byte) splitSize);
                    sizeLeft -= splitSize;
                }
                else
                {
                    frame.AddParameter((byte) sizeLeft);
                }

                frames.Add(frame);
            }

            return frames;
        }

        /// <summary>
        /// Works like the two-byte overload except that the address is written as four bytes.
        /// </summary>
        private List<AplFrame> SplitFrames(uint startAddr, int byteSize, int splitSize, Command cmd)
        {
            var nFrames = 1 + (byteSize - 1) / splitSize;
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = byteSize;

            for (var i = 0; i < nFrames; i++)
            {
                var frame = new AplFrame(cmd);
                frame.AddParameter((uint) (startAddr + (i*splitSize)));
                if (sizeLeft >= splitSize)
                {
                    frame.AddParameter((byte) splitSize);
                    sizeLeft -= splitSize;
                }
                else
                {
                    frame.AddParameter((byte) sizeLeft);
                }

                frames.Add(frame);
            }

            return frames;
        }

        /// <summary>
        /// Builds write requests laid out as password (two bytes), chunk address (two bytes), chunk
        /// length (one byte), then that chunk of data. E.g. 70 bytes at 0x0100 with splitSize 64
        /// give one frame at 0x0100 with 64 bytes and one at 0x0140 with 6 bytes.
        /// </summary>
        private List<AplFrame> SplitFrames(ushort startAddr, ushort password, int splitSize, Command cmd,
            List<byte> data)
        {
            int nFrames = 1 + (data.Count - 1) / splitSize;
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = data.Count;

            for (var i = 0; i < nFrames; i++)
            {
                var frame = new AplFrame(cmd);
                frame.AddParameter(password);
                frame.AddParameter((ushort) (startAddr + (i*splitSize)));
                if (sizeLeft >= splitSize)
                {
                    frame.AddParameter((byte) splitSize);
                    // Chunk i is taken from data at offset i * splitSize, matching the address
                    // offset written above.
                    frame.AddParameter(data.GetRange(i*splitSize, splitSize));
                    sizeLeft -= splitSize;
                }
                else
                {
                    frame.AddParameter((byte) sizeLeft);
                    frame.AddParameter(data.GetRange(i*splitSize, sizeLeft));
                }

                frames.Add(frame);
            }

            return frames;
        }

        /// <summary>
        /// Four-byte address version of the write builder, used by the extended EEPROM write and
        /// the flash write.
        /// </summary>
        private List<AplFrame> SplitFrames(uint startAddr, ushort password, int splitSize, Command cmd,
            List<byte> data)
        {
            int nFrames = 1 + (data.Count - 1) / splitSize;
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = data.Count;

            for (var i = 0; i < nFrames; i++)
            {
                var frame = new AplFrame(cmd);
                frame.AddParameter(password);
                frame.AddParameter((uint) (startAddr + (i*splitSize)));
                if (sizeLeft >= splitSize)
                {
                    frame.AddParameter((byte) splitSize);
                    frame.AddParameter(data.GetRange(i*splitSize, splitSize));
                    sizeLeft -= splitSize;
                }
                else
                {
                    frame.AddParameter((byte) sizeLeft);
                    frame.AddParameter(data.GetRange(i*splitSize, sizeLeft));
                }

                frames.Add(frame);
            }

            return frames;
        }

        public Status ReadRam(ushort startaddress, byte numberofbytes, List<byte> values)
        {
            int nFrames = 1 + ((numberofbytes - 1) / ChunkSize);
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = numberofbytes;
            // Uses the same two-byte address and 64-byte chunking as ReadEeprom.
            frames = SplitFrames(startaddress, numberofbytes, ChunkSize, Command.ReadRam);

            var result = Status.Timeout;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Reading Ram failed after writing {0} number of frames", i);
                    break;
                }
                values.AddRange(resp.Parameters);
            }

            return result;
        }

        public Status WriteRam(ushort password, ushort startAddress, List<byte> data)
        {
            var nFrames = 1 + ((data.Count - 1) / ChunkSize);
            var sizeLeft = data.Count;
            var frames = new List<AplFrame>();
            // Uses the same chunked write path as WriteEeprom, with the RAM write command.
            frames = SplitFrames(startAddress, password, ChunkSize, Command.WriteRam, data);

            var result = Status.None;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Writing Ram failed after writing {0} number of frames", i);
                    break;
                }
            }

            return result;
        }

        public Status WriteTestData(ushort password, ushort startAddress, List<byte> data)
        {
            var nFrames = 1 + ((data.Count - 1) / ChunkSize);
            var sizeLeft = data.Count;
            var frames = new List<AplFrame>();
            // Test data is written with the same chunked layout as EEPROM writes.
            frames = SplitFrames(startAddress, password, ChunkSize, Command.WriteTestData, data);

            var result = Status.None;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Writing TestData failed after writing {0} number of frames", i);
                    break;
                }
            }

            return result;
        }

        public Status Reset(ushort password)
        {
            var aplFrame = new AplFrame(Command.Reset);
            // The password is the only parameter and is sent as two bytes.
            aplFrame.AddParameter(password);
            var response = _kmpCommunication.GetData(aplFrame);
            return response.Status;
        }

        public Status SetClock(uint date, uint time)
        {
            var aplFrame = new AplFrame(Command.SetClock);
            // Date and time are each sent as four big-endian bytes, date first.
            aplFrame.AddParameter(date);
            aplFrame.AddParameter(time);
            var response = _kmpCommunication.GetData(aplFrame);
            return response.Status;
        }

        public Status WriteEepromExtended(ushort password, uint startAddress, List<byte> data)
        {
            var nFrames = 1 + ((data.Count - 1) / ChunkSize);
            var sizeLeft = data.Count;
            var frames = new List<AplFrame>();
            // Uses the four-byte address write builder, while the password stays two bytes.
            frames = SplitFrames(startAddress, password, ChunkSize, Command.WriteEepromExtended, data);

            var result = Status.Timeout;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Writing Eeprom Extended failed after writing {0} number of frames", i);
                    break;
                }
            }

            return result;
        }

        public GetInventoryResult[] GetInventory()
        {
            var aplFrame = new AplFrame(Command.GetInventory);
            var response = _kmpCommunication.GetData(aplFrame);
            // The response parameters are parsed whatever the response status is, and no status is
            // returned to the caller.
            var result = GetInventoryResult.FromRawResponse(response.Parameters);
            return result;
        }

        public Status ReadEepromExtended(uint startaddress, byte numberofbytes, List<byte> values)
        {
            int nFrames = 1 + ((numberofbytes - 1) / ChunkSize);
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = numberofbytes;
            // The start address is four bytes, but the byte count still caps the read at 255
            // bytes.
            frames = SplitFrames(startaddress, numberofbytes, ChunkSize, Command.ReadEepromExtended);

            var result = Status.Timeout;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Reading Eeprom Extended failed after writing {0} number of frames", i);
                    break;
                }
                values.AddRange(resp.Parameters);
            }

            return result;
        }

        public Status WriteFlash(ushort password, uint startAddress, List<byte> data)
        {
            var nFrames = 1 + ((data.Count - 1) / ChunkSize);
            var sizeLeft = data.Count;
            var frames = new List<AplFrame>();
            // Flash writes use the four-byte address builder, like WriteEepromExtended.
            frames = SplitFrames(startAddress, password, ChunkSize, Command.WriteFlash, data);

            var result = Status.Timeout;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Writing flash failed after writing {0} number of frames", i);
                    break;
                }
            }

            return result;
        }

        public Status ReadFlash(uint startaddress, byte numberofbytes, List<byte> values)
        {
            int nFrames = 1 + ((numberofbytes - 1) / ChunkSize);
            var frames = new List<AplFrame>(nFrames);
            var sizeLeft = numberofbytes;
            // Flash reads share the extended read layout: a four-byte address and 64-byte chunks.
            frames = SplitFrames(startaddress, numberofbytes, ChunkSize, Command.ReadFlash);

            var result = Status.Timeout;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Reading flash failed after writing {0} number of frames", i);
                    break;
                }
                values.AddRange(resp.Parameters);
            }


            return result;
        }

        public Status GetInternalAdr(List<byte> values)
        {
            var aplframe = new AplFrame(Command.GetInternalAdr);

            var result = _kmpCommunication.GetData(aplframe);
            if (result.Status == Status.Ack)
            {
                values.AddRange(result.Parameters);
            }

            return result.Status;
        }

        /// <summary>
        /// Retrieves the register.
        /// </summary>
        /// <param name="registerIds">The register ids.</param>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public Status GetRegister(List<ushort> registerIds, List<byte> values)
        {
            // Register ids are split into frames of at most RegisterChunkSize ids; e.g. 23 ids
            // give frames of 10, 10 and 3, and an empty list gives one frame with a count of 0.
            int nFrames = 1 + ((registerIds.Count - 1) / RegisterChunkSize);
            var frames = new List<AplFrame>();
            var sizeLeft = registerIds.Count;

            for (var i = 0; i < nFrames; i++)
            {
                var frame = new AplFrame(Command.GetRegister);
                if (sizeLeft >= RegisterChunkSize)
                {
                    // Each frame starts with its id count as one byte, followed by each id as two
                    // big-endian bytes.
                    frame.AddParameter((byte) RegisterChunkSize);
                    frame.AddParameter(registerIds.GetRange(i*RegisterChunkSize, RegisterChunkSize));
                    sizeLeft -= RegisterChunkSize;
                }
                else
                {
                    frame.AddParameter((byte) sizeLeft);
                    frame.AddParameter(registerIds.GetRange(i*RegisterChunkSize, sizeLeft));
                }

                frames.Add(frame);
            }

            var result = Status.Timeout;
            for (var i = 0; i < frames.Count; i++)
            {
                var resp = _kmpCommunication.GetData(frames[i]);
                result = resp.Status;
                if (resp.Status != Status.Ack)
                {
                    Logger.Info("Get register failed after requesting {0} number of frames", i);
                    break;
                }
                // Replies are appended in frame order, so values follows the order of registerIds;
                // the reply bytes are passed through unparsed.
                values.AddRange(resp.Parameters);
            }

            return result;
        }

        public Status GetRegister(ushort registerId, List<byte> values)
        {
            var aplFrame = new AplFrame(Command.GetRegister);
            // Sends a count of 1 and then the single two-byte id, the same layout as one chunk of
            // the list overload.
            aplFrame.AddParameter((byte) 1);
            aplFrame.AddParameter(registerId);
            var response = _kmpCommunication.GetData(aplFrame);
            if (response.Status == Status.Ack)
            {
                values.AddRange(response.Parameters);
            }

            return response.Status;
        }

        public Status PutRegister(ushort password, ushort registerId, List<byte> formatValue)
        {
            var aplFrame = new AplFrame(Command.PutRegister);
            aplFrame.AddParameter(password);
            aplFrame.AddParameter(registerId);
            // The formatValue bytes are appended after the password and id exactly as given, with
            // no length prefix.
            aplFrame.AddParameter(formatValue);
            var response = _kmpCommunication.GetData(aplFrame);
            return response.Status;
        }
    }
}
