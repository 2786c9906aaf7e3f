/*
 * Runs the physical layer with at most one frame awaiting a reply. Send queues frames;
 * internalSend byte-stuffs and writes the next one, starts the frame timer and holds _canSend
 * false until that frame ends. Serial bytes go through the parser, which feeds destuffed bytes
 * back via AddToReceiveBuffer; at end of frame the response is attached and NewFrame raised. If
 * the timer fires first, the frame ends in OnError with a loud or silent timeout. Either way the
 * next queued frame is sent; _locker and _isDone let only one ending act per frame.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Keystone.Protocol.Frame;
using Keystone.Utilities.Log;
using ILog = Keystone.Utilities.Log.ILog;

namespace Keystone.Protocol.Phl
{
    internal class PhlController : IPhysical
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(PhlController));
        public event Action<KmpFrame> NewFrame;

        public event Action<KmpFrame> OnError;

        private ITimer _frameTimer;
        private IPhysicalMedia _port;
        private IParserStm _receiveStm;

        /// <summary>
        /// ParsedBuffer collects the parser's destuffed output, while RawBuffer collects every byte
        /// read from the port for the current frame.
        /// </summary>
        private List<byte> ParsedBuffer;
        private List<byte> RawBuffer;
        private ConcurrentQueue<KmpFrame> _sendingQueueF;
        /// <summary>
        /// The frame written most recently, whose reply or timeout is still awaited.
        /// </summary>
        private KmpFrame _frameInFlight;

        private int _bufferSize;
        private int _timeout;
        /// <summary>
        /// True when no frame is awaiting a reply; internalSend only sends while it is true.
        /// </summary>
        private bool _canSend = true;

        public int Timeout {
            get { return _timeout; }
            set {
                _timeout = value;
                _frameTimer.SetTimeout(_timeout);
            }
        }
        public TimeoutMode TimeoutMode { get; set; }

        private EventWaitHandle _waitHandle;
        private object _locker = new object();

        /// <summary>
        /// Set once the in-flight frame has ended by reply or timeout, so the other path ignores it
        /// until internalSend sends the next frame.
        /// </summary>
        private bool _isDone = false;

        public PhlController(IPhysicalMedia port, IParserStm receive,ITimer timer, int bufferSize, int timeout)
        {
            _port = port;
            _receiveStm = receive;
            _bufferSize = bufferSize;
            _timeout = timeout;
            ParsedBuffer = new List<byte>(_bufferSize);
            RawBuffer = new List<byte>(_bufferSize);
            _receiveStm.callback += AddToReceiveBuffer;
            _port.SerialDataReceived += ReceiveFromSerial;

            _sendingQueueF = new ConcurrentQueue<KmpFrame>();
            _frameTimer = timer;
            timer.SetTimeout(_timeout);
            _frameTimer.Elapsed += OnTimeout;

            _waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        public void AddToReceiveBuffer(byte b)
        {
            ParsedBuffer.Add(b);
        }

        /// <summary>
        /// Writes blocks of _bufferSize bytes of 0xFF back to back for about 5000 ms, blocking the
        /// caller for that time; with the factory's size, each block is 2048 bytes.
        /// </summary>
        public void PreAmble()
        {
            var bytes = new List<byte>(_bufferSize);
            for (int i = 0; i < _bufferSize; i++) {
                bytes.Add(0xFF);
            }
            DateTime goal = DateTime.Now.AddMilliseconds(5000);
            while (goal > DateTime.Now) {
                _port.Write(bytes.ToArray(), 0, bytes.Count);
            }
        }

        public void ReceiveFromSerial()
        {
            lock (_locker) {
                // Once a frame has ended, incoming bytes are not drained here; they stay in the
                // port buffer until a new frame is in flight.
                if (_isDone) {
                    return;
                }
                // In InterByte mode every arrival restarts the timer, so the timeout measures
                // silence between chunks rather than the whole response.
                if (this.TimeoutMode == TimeoutMode.InterByte) _frameTimer.Restart();
                while (_port.SerialInputBuffer.Count > 0) {
                    byte serialByte = _port.SerialInputBuffer.GetTail();
                    RawBuffer.Add(serialByte);
                    _receiveStm.HandleEvent(serialByte);
                    if (_receiveStm.CaughtEof) {
                        _isDone = true;
                        Logger.Info("We caught a whole frame");
                        _frameTimer.Stop();
                        // RawBuffer is copied into a new list, so clearing it below does not empty
                        // RawResponse.
                        _frameInFlight.Response.AddRange(ParsedBuffer.ToArray());
                        _frameInFlight.Incoming = DateTime.Now;
                        _frameInFlight.RawResponse = new List<byte>(RawBuffer);
                        Logger.Frame(RawBuffer, "New Phlframe received: ", FrameLayer.PHL);
                        Logger.Frame(ParsedBuffer, "Parsed buffer: ", FrameLayer.PHL);

                        // Handlers run under _locker while _canSend is still false, so a frame
                        // they queue through Send waits here and is then sent by the internalSend
                        // call below.
                        NewFrame?.Invoke(_frameInFlight);

                        ParsedBuffer.Clear();
                        RawBuffer.Clear();
                        _canSend = true;
                        internalSend();
                        // Reading stops at end of frame; any bytes after it stay in the port
                        // buffer.
                        break;
                    }
                }
            }
        }

        private void OnTimeout()
        {
            lock (_locker) {
                if (_isDone) {
                    return;
                }
                _isDone = true;
                _frameTimer.Stop();
                _frameInFlight.Incoming = DateTime.Now;
                _frameInFlight.Status = Status.Timeout;
                Logger.Warn("Got a frame timeout dropping buffers");
                // Parsed bytes mean the device answered but no complete frame arrived, a loud
                // timeout; no parsed bytes means it stayed silent.
                if (ParsedBuffer.Count != 0) {
                    Logger.Info("We got a loud timeout");
                    _frameInFlight.FrameError |= FrameError.LoudTimeout;
                    _canSend = true;
                }
                else {
                    Logger.Info("We got a silent timeout");
                    ParsedBuffer.Clear();
                    _receiveStm.Reset();
                    _canSend = true;
                    _frameInFlight.FrameError |= FrameError.SilentTimeout;
                }
                _frameInFlight.RawResponse = new List<byte>(RawBuffer);
                //make sure we clear the buffers
                ParsedBuffer.Clear();
                RawBuffer.Clear();
                _receiveStm.Reset();
                // The port buffer is cleared as well, so late bytes of this reply cannot start the
                // next frame's parse.
                _port.SerialInputBuffer.Clear();
                //Once the timeout timer have elapsed
                OnError?.Invoke(_frameInFlight);
                // Sent under the same lock, like the call in ReceiveFromSerial.
                internalSend();
            }
        }

        /// <summary>
        /// Thread-safe to enqueue, and internalSend runs under the lock, so two calls at once
        /// cannot race on _canSend.
        /// </summary>
        public void Send(KmpFrame frame)
        {
            _sendingQueueF.Enqueue(frame);
            lock (_locker) internalSend();
        }

        /// <summary>
        /// Callers hold _locker. Before writing, the stuffed bytes are stored on the frame,
        /// ParsedBuffer is cleared and _isDone reset for the new reply. The timer starts only after
        /// Write returns.
        /// </summary>
        private void internalSend()
        {
            KmpFrame frame = null;
            if (!_canSend) return;
            if (_sendingQueueF.TryDequeue(out frame)) {
                Logger.Info("Sending new frame");
                var toBeStuffed = ByteStuff(frame.Request);
                frame.StuffedRequest = toBeStuffed;
                ParsedBuffer.Clear();
                Logger.Frame(toBeStuffed, "Sending a frame to physical: ", FrameLayer.PHL);
                _isDone = false;
                _canSend = false;
                _frameInFlight = frame;
                _frameInFlight.Outgoing = DateTime.Now;
                _port.Write(toBeStuffed.ToArray(), 0, toBeStuffed.Count);
                _frameTimer.Start();
            }
        }

        /// <summary>
        /// Frames the request as 0x80, then the body, then 0x0D. Each 0x80, 0x40, 0x0D, 0x06 or
        /// 0x1B in the body becomes 0x1B followed by its bitwise complement, so [0x3F, 0x0D]
        /// becomes [0x80, 0x3F, 0x1B, 0xF2, 0x0D].
        /// </summary>
        public List<byte> ByteStuff(List<byte> toBeStuffed)
        {
            var stuffing = new List<byte>(toBeStuffed.Capacity);
            stuffing.Add(0x80);
            for (int i = 0; i < toBeStuffed.Count; i++) {
                switch (toBeStuffed[i]) {
                    case 0x80:
                        stuffing.Add(0x1B);
                        stuffing.Add(0x7F);
                        break;
                    case 0x40:
                        stuffing.Add(0x1B);
                        stuffing.Add(0xBF);
                        break;
                    case 0x0D:
                        stuffing.Add(0x1B);
                        stuffing.Add(0xF2);
                        break;
                    case 0x06:
                        stuffing.Add(0x1B);
                        stuffing.Add(0xF9);
                        break;
                    case 0x1B:
                        stuffing.Add(0x1B);
                        stuffing.Add(0xE4);
                        break; 
                    default:
                        stuffing.Add(toBeStuffed[i]);
                        break;
                }
            }
            stuffing.Add(0x0D);
            return stuffing;
        }
    }
}
