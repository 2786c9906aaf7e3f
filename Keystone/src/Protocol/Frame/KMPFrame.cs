using System;
using System.Collections.Generic;

namespace Keystone.Protocol.Frame
{
    using Keystone.Protocol.Apl;

    /// <summary>
    /// Carries one exchange through the layers: the request, its stuffed form, the raw and
    /// unstuffed reply, timing and error flags.
    /// </summary>
    public class KmpFrame {
        /// <summary>
        /// The raw frame to be transmitted
        /// </summary>
        public List<byte> Request { get; set; }
        /// <summary>
        /// The destuffed frame received from the other end
        /// </summary>
        public List<byte> Response { get; set; }
        /// <summary>
        /// All pre processed bytes in the responseframe
        /// </summary>
        public List<byte> RawResponse { get; set; }
        /// <summary>
        /// The frame ready to be sent, which is practically the frame after it has been byte stuffed
        /// </summary>
        public List<byte> StuffedRequest { get; set; }

        /// <summary>
        /// Outgoing is set when the frame is written and Incoming on reply or timeout; the data
        /// link logs the difference as the round-trip time.
        /// </summary>
        public DateTime Outgoing { get; set; }
        public DateTime Incoming { get; set; }

        public Status Status { get; set; }

        public AplFrame AplResponse { get; set; }

        public FrameError FrameError { get; set; }

        public FrameType FrameType { get; set; }

        public KmpFrame()
        {
            Request = new List<byte>();
            Response = new List<byte>();
            RawResponse = new List<byte>();
            StuffedRequest = new List<byte>();
            AplResponse = new AplFrame();
            FrameError = FrameError.None;
        }
    }
}
