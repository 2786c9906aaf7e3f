/*
 * Routes data-link work to the current SuperState, and that state calls back here for addresses,
 * sequence numbers, the CRC, sending and reporting results. Outgoing calls go from the state to
 * SendFrame and on to the physical layer. Replies arrive through NewKmpFrameReady and are parsed
 * by the current state, which ends in FramePassed (OnSucces) or OnPhlError (OnError). Addresses
 * and sequence counters are stored here, so they survive a state switch.
 */
using System;
using System.Collections.Generic;
using Keystone.Protocol.Frame;
using Keystone.Protocol.Phl;
using Keystone.Utilities.Log;
using ILog = Keystone.Utilities.Log.ILog;

namespace Keystone.Protocol.Dll
{
    internal class DataLinkController: IDataLink
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(DataLinkController));
        public event Action<KmpFrame> OnSucces;
        public event Action<KmpFrame> OnError;

        /// <summary>
        /// The current state; the states themselves replace it through SetState when the addressing
        /// mode changes.
        /// </summary>
        private SuperState _strategy;
        private IPhysical _physical;
        private IChecksum _crc;
        private ISequenceGenerator _sequence;
        private ISequenceGenerator _receiveSequence;
        private byte _basicDestinationAddress;
        private ushort _extendedDestinationAddress;
        private ushort _extendedSourceAddress;

        public void SetState(SuperState newState)
        {
            _strategy = newState;
        }

        /// <summary>
        /// Until a SetAddress call, the defaults are basic address 0x3F, extended destination
        /// 0x0000 and extended source 0xFFFF. Physical errors are wired straight to OnPhlError, so
        /// OnError carries both physical failures and the data-link failures raised by the states.
        /// </summary>
        public DataLinkController(IPhysical phys, IChecksum check, ISequenceGenerator seq, ISequenceGenerator rSeq, SuperState startingState)
        {
            _physical = phys;
            _crc = check;
            _sequence = seq;
            SetState(startingState);
            _receiveSequence = rSeq;
            _basicDestinationAddress = 0x3F;
            _extendedDestinationAddress = 0x0000;
            _extendedSourceAddress = 0xFFFF;
            _physical.NewFrame += NewKmpFrameReady;
            _physical.OnError += OnPhlError;
        }

        public int Timeout {
            get { return _physical.Timeout; }
            set { _physical.Timeout = value; }
        }

        /// <summary>
        /// The current state builds the frame, so basic or extended framing follows whichever
        /// address setter was called last.
        /// </summary>
        public void Send(List<byte> buffer, FrameType frameType)
        {
            _strategy.Send(this, buffer, frameType);
        }

        public void SetBasicAddress(byte destination) {
            _strategy.SetBasicAddress(this, destination);
        }

        public void SetExtendedAddress(ushort destination, ushort source, ExtendedRevision rev)
        {
            _strategy.SetExtendedAddress(this,destination, source, rev);
        }

        public void NewKmpFrameReady(KmpFrame frame)
        {
            _strategy.ReceiveAsync(this, frame);
        }


        public void PreAmble()
        {
            _physical.PreAmble();
        }

        public void SetAddress(byte destination)
        {
            _basicDestinationAddress = destination;
        }

        public void SetAddress(ushort destination, ushort source) {
            _extendedDestinationAddress = destination;
            _extendedSourceAddress = source;
        }

        public byte GetBasicAddress() {
            return _basicDestinationAddress;
        }

        public ushort GetExtendedDestination() {
            return _extendedDestinationAddress;
        }

        public ushort GetExtendedSource() {
            return _extendedSourceAddress;
        }

        public ushort GetCrc(List<byte> frame) {
            return _crc.CalculateChecksum(frame);
        }

        public void SendFrame(KmpFrame frame) {
            Logger.Info("Sending datalink frame to physical layer");
            _physical.Send(frame);
        }

        /// <summary>
        /// Returns the send sequence without advancing it; ExtendedDataLink calls IncrementSequence
        /// right after reading it.
        /// </summary>
        public byte GetSequence() {
            return _sequence.Sequence;
        }

        public void IncrementSequence() {
            _sequence.Increment();
        }

        public byte GetReceiveSequence() {
            return _receiveSequence.Sequence;
        }

        public void IncrementReceiveSequence() {
            _receiveSequence.Increment();
        }

        public void FramePassed(KmpFrame frame) {
            // The physical layer stamps Outgoing when the frame is written and Incoming when its
            // reply completes.
            TimeSpan time = frame.Incoming - frame.Outgoing;
            Logger.Info("Request was sendt out: {0}", frame.Outgoing.ToString("mm:ss.fff"));
            Logger.Info("Response arrived at  : {0}", frame.Incoming.ToString("mm:ss.fff"));
            Logger.Info("Frame took this long to get: {0} ms", (int)time.TotalMilliseconds);
            // With no subscriber, the result is only logged and then dropped.
            if (OnSucces == null) {
                Logger.Warn("Succes event handler not hooked up");
            }
            else OnSucces(frame);
        }

        public void OnPhlError(KmpFrame frame) {
            if (OnError == null)
            {
                Logger.Warn("Timeout event handler not hooked up");
            }
            else OnError(frame);
        }
    }
}
