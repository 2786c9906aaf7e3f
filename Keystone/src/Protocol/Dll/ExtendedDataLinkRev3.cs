/*
 * Handles revision 3 extended framing as one state of the data-link state machine. Each request
 * and reply carries a marker byte, a version byte, 16-bit destination and source addresses, a
 * sequence byte and a status byte ahead of the payload, with a 16-bit CRC at the end. Send wraps
 * an application payload in this header and hands the frame to the controller. ReceiveAsync checks
 * the reply and reports it through either OnPhlError or FramePassed. Address changes can move the
 * controller to the basic or revision 1 state.
 */
using System.Collections.Generic;
using System.Linq;
using Keystone.Protocol.Frame;
using Keystone.Utilities.Log;

namespace Keystone.Protocol.Dll
{
    internal class ExtendedDataLinkRev3 : SuperState
    {
        #region Constants

        /// <summary>
        /// The marker and version are the first two bytes of every frame in this format; replies
        /// with other values are rejected as not extended.
        /// </summary>
        private const byte ExtendedIndikator = 0xfe;
        private const byte VersionIndikator = 3;
        private const byte Zero = 0;

        #endregion

        #region Private Fields

        private static readonly ILog Logger = LogManager.GetLog(typeof(ExtendedDataLinkRev3));

        #endregion

        #region Public Methods

        public override void Send(DataLinkController context, List<byte> buffer, FrameType frameType)
        {
            var frame = new KmpFrame();
            frame.FrameType = frameType;
            frame.Request.Add(ExtendedIndikator);
            frame.Request.Add(VersionIndikator);
            var dest = context.GetExtendedDestination();
            frame.Request.Add((byte) (dest >> 8));
            frame.Request.Add((byte) dest);
            var src = context.GetExtendedSource();
            frame.Request.Add((byte) (src >> 8));
            frame.Request.Add((byte) src);
            // The sequence is read before it is incremented, so this frame carries the current
            // value and the next frame gets the following one; the reply must echo it.
            frame.Request.Add(context.GetSequence());
            context.IncrementSequence();
            // The status byte is always zero in requests; replies use this position for their
            // ExtendedStatusRev3 value.
            frame.Request.Add(Zero);
            frame.Request.AddRange(buffer.GetRange(0, buffer.Count));
            // The CRC covers every byte added so far, header and payload, and is appended high
            // byte first.
            var crc = context.GetCrc(frame.Request);
            frame.Request.Add((byte) (crc >> 8));
            frame.Request.Add((byte) crc);
            Logger.Frame(frame.Request, "Sending this datalink frame: ", Utilities.Log.FrameLayer.EXTDLL);

            context.SendFrame(frame);
        }

        public override void ReceiveAsync(DataLinkController context, KmpFrame frame)
        {
            // Eight bytes is the header alone, so shorter replies are not parsed at all.
            if (frame.Response.Count < 8)
            {
                frame.FrameError = FrameError.NotKmpFrame;
                context.OnPhlError(frame);
                return;
            }

            // The received CRC sits in the last two bytes, high byte first, and is checked against
            // a CRC over everything before it.
            var rCrc = context.GetCrc(frame.Response.GetRange(0, frame.Response.Count - 2));
            var lCrc = (ushort) ((frame.Response[frame.Response.Count - 2] << 8) |
                                 frame.Response[frame.Response.Count - 1]);
            if (rCrc != lCrc)
            {
                Logger.Warn(
                    "Got a frame with invalid CRC:\nCalulated: {0}\nIn frame: {1}",
                    rCrc.ToString("X"),
                    lCrc.ToString("X")
                );
                frame.FrameError |= FrameError.Checksum;
                context.OnPhlError(frame);
                return;
            }

            var isReject = false;
            if (frame.Response[0] != ExtendedIndikator)
            {
                Logger.Info("Meter is not talking extended KMP");
                frame.FrameError |= FrameError.NotExtended;
                context.OnPhlError(frame);
                return;
            }

            if (frame.Response[1] != VersionIndikator)
            {
                Logger.Info("Meter is not talking our version of extended KMP");
                frame.FrameError |= FrameError.NotExtended;
                context.OnPhlError(frame);
                return;
            }

            // Bytes 2 and 3 of the reply are its destination, which should match our source
            // address; only the low byte is compared.
            if (frame.Response[3] != (context.GetExtendedSource() & 0xff))
            {
                Logger.Info("Message is not for us: {0}", (ushort) ((frame.Response[2] << 8) | frame.Response[3]));
                frame.FrameError |= FrameError.SourceAddress;
                isReject = true;
            }

            // Bytes 4 and 5, the reply's source, must equal the destination we addressed.
            if (((ushort) ((frame.Response[4] << 8) | frame.Response[5])) != context.GetExtendedDestination())
            {
                Logger.Info("Message is not from the one we wantet to talk to");
                frame.FrameError |= FrameError.DestinationAddress;
                isReject = true;
            }

            // The sequence is checked against the sequence byte of the request that was sent, not
            // against the receive counter. Address and sequence mismatches set flags without
            // returning, so every mismatch is recorded on the frame.
            if (frame.Response[6] != frame.Request[6])
            {
                Logger.Info("Frame received out of sequence. Expected: {0} Got: {1}", context.GetReceiveSequence(),
                    frame.Response[6]);
                frame.FrameError |= FrameError.SequenceNumber;
                isReject = true;
            }

            // The receive counter advances for every reply that reaches this point, whether or not
            // it is rejected.
            context.IncrementReceiveSequence();
            switch ((ExtendedStatusRev3) frame.Response[7])
            {
                case ExtendedStatusRev3.Nack:
                    frame.Status = Status.Nack;
                    isReject = true;
                    break;
                case ExtendedStatusRev3.Ack:
                case ExtendedStatusRev3.Ack | ExtendedStatusRev3.Access:
                    frame.Status = Status.Ack;
                    frame.AplResponse.Status = Status.Ack;
                    // The payload is everything between the eight-byte header and the two CRC
                    // bytes, e.g. a 14-byte reply yields 4 payload bytes parsed into AplResponse.
                    frame.AplResponse.ToFrame(frame.Response.GetRange(8, frame.Response.Count - 10));
                    break;
                // Access alone, or any other status value, leaves Status unset; the frame then
                // passes unless an earlier check rejected it.
                case ExtendedStatusRev3.Access:
                    break;
            }
            if (isReject)
                context.OnPhlError(frame);
            else
                context.FramePassed(frame);
        }

        public override void SetBasicAddress(DataLinkController context, byte address)
        {
            base.SetBasicAddress(context, address);
            // Switching to a one-byte address moves the controller to the basic data-link state
            // for later frames.
            context.SetState(new BasicDataLink());
        }

        public override void SetExtendedAddress(
            DataLinkController context,
            ushort destination,
            ushort source, ExtendedRevision rev
        )
        {
            base.SetExtendedAddress(context, destination, source, rev);
            // Only revision One leaves this state; Three or any other value keeps revision 3
            // framing.
            switch (rev)
            {
                case ExtendedRevision.One:
                    context.SetState(new ExtendedDataLink());
                    break;
                case ExtendedRevision.Three:
                default:
                    break;
            }
        }

        #endregion
    }
}
