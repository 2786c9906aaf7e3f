/*
 * Frames and checks extended-address data-link messages for DataLinkController. A request is FE
 * 01, a two-byte destination, a two-byte source, the send sequence byte, a zero byte, the payload
 * and a two-byte CRC, with multi-byte values high byte first. A response is checked for length,
 * CRC, the FE and 01 markers, swapped addresses, the echoed sequence and the status byte. The
 * first four failures return at once; the later ones accumulate in FrameError and send the frame
 * to OnError.
 */
using System;
using System.Collections.Generic;
using Keystone.Protocol.Frame;
using Keystone.Utilities.Log;
using ILog = Keystone.Utilities.Log.ILog;

namespace Keystone.Protocol.Dll
{
    internal class ExtendedDataLink : SuperState {
        private static readonly ILog Logger = LogManager.GetLog(typeof(ExtendedDataLink));
        private const byte ExtendedIndikator = 0xFE;
        private const byte VersionIndikator = 0x01;
        private const byte Zero = 0x00;

        public override void Send(DataLinkController context, List<byte> buffer, FrameType frameType)
        {
            var frame = new KmpFrame();
            frame.FrameType = frameType;
            frame.Request.Add(ExtendedIndikator);
            frame.Request.Add(VersionIndikator);
            ushort destination = context.GetExtendedDestination();
            frame.Request.Add((byte)(destination >> 8));
            frame.Request.Add((byte)(destination));

            ushort source = context.GetExtendedSource();
            frame.Request.Add((byte)(source >> 8));
            frame.Request.Add((byte)(source));

            // The sequence byte is read before the increment: with the generator at 5, this frame
            // carries 5 and the next frame carries 6. Byte 7 is always zero here.
            frame.Request.Add(context.GetSequence());
            context.IncrementSequence();
            frame.Request.Add(Zero);

            frame.Request.AddRange(buffer.GetRange(0, buffer.Count));

            // The CRC covers the whole header and the payload.
            var crc = context.GetCrc(frame.Request);
            frame.Request.Add((byte)(crc >> 8));
            frame.Request.Add((byte)(crc));

            Logger.Frame(frame.Request, "Sending this datalink frame: ", FrameLayer.EXTDLL);
            context.SendFrame(frame);
        }

        public override void ReceiveAsync(DataLinkController context, KmpFrame frame)
        {
            // Eight bytes is the fixed header before the CRC; a shorter response cannot hold the
            // fields checked below.
            if (frame.Response.Count < 8) {
                frame.FrameError = FrameError.NotKmpFrame;
                context.OnPhlError(frame);
                return;
            }

            var errorsInFrame = false;
            var checksumCalculated = context.GetCrc(frame.Response.GetRange(0, frame.Response.Count - 2));
            var checksumInFrame = (ushort)((frame.Response[frame.Response.Count - 2] << 8) | frame.Response[frame.Response.Count - 1]);

            if (checksumCalculated != checksumInFrame) {
                Logger.Warn("Got a frame with invalid CRC:\nCalulated: {0}\nIn frame: {1}", checksumCalculated.ToString("X"), checksumInFrame.ToString("X"));
                // FrameError is or-ed throughout this method, so each flag combines with any
                // already set on the frame.
                frame.FrameError |= FrameError.Checksum;
                context.OnPhlError(frame);
                return;
            }

            if (frame.Response[0] != ExtendedIndikator) {
                Logger.Info("Meter is not talking extended KMP");
                frame.FrameError |= FrameError.NotExtended;
                context.OnPhlError(frame);
                return; //we cant just ditch this frame.
            }

            if (frame.Response[1] != VersionIndikator) {
                Logger.Info("Meter is not talking our version of extended KMP");
                frame.FrameError |= FrameError.NotExtended;
                context.OnPhlError(frame);
                return; //we cant just ditch this frame.
            }
            
            // The reply carries the addresses swapped: its bytes 2-3 must equal our source and its
            // bytes 4-5 our destination.
            if ((ushort)((frame.Response[2] << 8) | frame.Response[3]) != context.GetExtendedSource()) {
                Logger.Info("Message is not for us: {0}", (ushort)((frame.Response[2] << 8) | frame.Response[3]));
                frame.FrameError |= FrameError.SourceAddress;
                errorsInFrame = true;
            }

            if ((ushort)((frame.Response[4] << 8) | frame.Response[5]) != context.GetExtendedDestination()) {
                Logger.Info("Message is not from the one we wantet to talk to");
                frame.FrameError |= FrameError.DestinationAddress;
                errorsInFrame = true;
            }

            // The meter echoes the request's sequence byte; a reply with another one is flagged.
            if (frame.Response[6] != frame.Request[6]) {
                Logger.Info("Frame received out of sequence. Expected: {0} Got: {1}", frame.Request[6], frame.Response[6]);
                frame.FrameError |= FrameError.SequenceNumber;
                errorsInFrame = true;
            }
            // The receive sequence advances for every frame that passes the CRC and marker checks,
            // even when the address or sequence checks failed.
            context.IncrementReceiveSequence();

            // Only Ack extracts a payload, from byte 8 up to but not including the CRC. A status
            // byte matching none of the three cases leaves Status unchanged and adds no error by
            // itself.
            switch ((ExtendedStatusV1)frame.Response[7]) {
                case ExtendedStatusV1.Nack:
                    frame.Status = Status.Nack;
                    errorsInFrame = true;
                    break;
                case ExtendedStatusV1.Ack:
                    frame.Status = Status.Ack;
                    frame.AplResponse.Status = Status.Ack;
                    frame.AplResponse.ToFrame(frame.Response.GetRange(8, frame.Response.Count - 10));
                    break;
                case ExtendedStatusV1.Timeout:
                    frame.Status = Status.Timeout;
                    errorsInFrame = true;
                    break;
            }
            // Any flagged mismatch, Nack or Timeout sends the frame to OnError, even when a
            // payload was extracted.
            if (errorsInFrame) {
                context.OnPhlError(frame);
            }
            else context.FramePassed(frame);
        }

        /// <summary>
        /// A basic address always switches the controller back to BasicDataLink.
        /// </summary>
        public override void SetBasicAddress(DataLinkController context, byte address)
        {
            base.SetBasicAddress(context, address);
            context.SetState(new BasicDataLink());
        }

        /// <summary>
        /// Revision One keeps this state and Three moves to ExtendedDataLinkRev3. Any other
        /// revision keeps this state, but the addresses are still stored.
        /// </summary>
        public override void SetExtendedAddress(DataLinkController context, ushort destination, ushort source, ExtendedRevision rev)
        {
            base.SetExtendedAddress(context, destination, source, rev);
            switch (rev) {
                case ExtendedRevision.One:
                    break;
                case ExtendedRevision.Three:
                    context.SetState(new ExtendedDataLinkRev3());
                    break;
            }
        }
    }
}
