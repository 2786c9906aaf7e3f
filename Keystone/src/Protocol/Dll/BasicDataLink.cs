/*
 * Handles basic-address framing for the data link. An outgoing payload is wrapped as one address
 * byte, the payload and a two-byte CRC. An incoming response is checked for length and CRC before
 * its payload is handed up. DataLinkController holds this as its current state and passes itself
 * as context, so the state can read the address, compute the CRC and report the result. Setting an
 * extended address switches the controller to an extended state.
 */
using System.Collections.Generic;
using Keystone.Utilities.Log;
using ILog = Keystone.Utilities.Log.ILog;

namespace Keystone.Protocol.Dll
{
    using Keystone.Protocol.Frame;

    internal class BasicDataLink : SuperState{
        private static readonly ILog Logger = LogManager.GetLog(typeof(BasicDataLink));
        /// <summary>
        /// The CRC covers the address byte and the payload and is appended high byte first; for
        /// example, address 0x3F and payload [0x10] give [0x3F, 0x10, crcHigh, crcLow].
        /// </summary>
        public override void Send(DataLinkController context, List<byte> buffer, FrameType frameType)
        {
            var frame = new KmpFrame();
            frame.FrameType = frameType;
            frame.Request.Add(context.GetBasicAddress());
            frame.Request.AddRange(buffer);

            var crc = context.GetCrc(frame.Request);
            frame.Request.Add((byte)(crc >> 8));
            frame.Request.Add((byte)(crc));

            Logger.Frame(frame.Request, "Sending this datalink frame: ", FrameLayer.DLL);
            context.SendFrame(frame);
        }

        public override void ReceiveAsync(DataLinkController context, KmpFrame frame)
        {
            Logger.Frame(frame.Response, "Got this frame from device: ", FrameLayer.DLL);
            // A response needs at least the address and the two CRC bytes; anything shorter cannot
            // be split, so it is reported as an error.
            if (frame.Response.Count < 3)
            {
                frame.FrameError = FrameError.NotKmpFrame;
                frame.AplResponse.Status = Status.None;
                context.OnPhlError(frame);
                return;
            }

            // A mismatched address is only logged, and the frame still goes on to the CRC check.
            if (frame.Response[0] != context.GetBasicAddress())
            {
                Logger.Warn("Got a frame with the wrong address: {0}", frame.Response[0].ToString("x"));
            }

            // The CRC is recomputed over every byte except the last two, then compared with those
            // two bytes read high byte first.
            ushort checksum = context.GetCrc(frame.Response.GetRange(0, frame.Response.Count - 2));
            ushort framechecksum = (ushort)((frame.Response[frame.Response.Count - 2] << 8) | frame.Response[frame.Response.Count - 1]);

            if (checksum != framechecksum)
            {
                Logger.Warn("Got a frame with invalid CRC:\nCalulated: {0}\nIn frame: {1}", checksum.ToString("X"), framechecksum.ToString("X"));
                frame.FrameError = FrameError.Checksum;
                frame.AplResponse.Status = Status.None;
                context.OnPhlError(frame);
                return;
            }

            frame.Status = Status.Ack;
            // The application payload drops the address byte and the two CRC bytes: a five-byte
            // response [addr, a, b, hi, lo] gives GetRange(1, 2) = [a, b].
            frame.AplResponse.ToFrame(frame.Response.GetRange(1, frame.Response.Count - 3));
            frame.AplResponse.Status = Status.Ack;
            context.FramePassed(frame);
        }

        public override void SetBasicAddress(DataLinkController context, byte address)
        {
            base.SetBasicAddress(context, address);
        }

        /// <summary>
        /// The addresses are stored first. Only revisions One and Three change the state; any other
        /// revision keeps the controller in basic mode.
        /// </summary>
        public override void SetExtendedAddress(DataLinkController context, ushort destination, ushort source, ExtendedRevision rev)
        {
            base.SetExtendedAddress(context, destination, source, rev);
            switch (rev) {
                case ExtendedRevision.One:
                    context.SetState(new ExtendedDataLink());
                    break;
                case ExtendedRevision.Three:
                    context.SetState(new ExtendedDataLinkRev3());
                    break;
            }
        }
    }
}
