using System; using Keystone.Utilities.Log;
using System.Collections.Generic;
using Keystone.Protocol.Dll;
using Keystone.Protocol.Frame;
using Keystone.Protocol.Phl;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// Apl layer comminication handler, deals with retries and sync/async workflows of the DLL
    /// </summary>
    public class KmpCommunication : ICommunication
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(KmpCommunication));

        private IDataLink _dataLink;

        private int _retryCounter;
        private AplFrame _respV2;

        private KmpFrame _lastError;

        public Queue<KmpFrame> ErrorList { get; private set; }

        public KmpFrame LastError
        {
            get { return _lastError; }
        }

        private KmpFrame _lastFrame;

        public Queue<KmpFrame> FrameList { get; private set; }

        public KmpFrame LastFrame
        {
            get { return _lastFrame; }
        }

        public ISerialMedia SerialSettings { get; }

        public uint Retries { get; set; }

        /// <summary>
        /// The amount of time the Communication object will wait before executing the timeout action.
        /// </summary>
        /// <remarks>
        /// Will first reach the amount of retries will call the TimeOutCallback if set.
        /// </remarks>
        public int Timeout
        {
            get { return _dataLink.Timeout; }
            set { _dataLink.Timeout = value; }
        }
        /// <summary>
        /// Gets triggered when there is an incoming async frame
        /// </summary>
        /// <remarks>Should be used with FrameList</remarks>
        public event Action<Status> AsyncFramesReady;

        /// <summary>
        /// Released by Succes or Error for each sync reply, so GetData blocks until one of them
        /// fires.
        /// </summary>
        private EventWaitHandle _waitHandle = new AutoResetEvent(false);
        //used to keep the original get data atomic
        private EventWaitHandle _asyncWaitHandle = new ManualResetEvent(false);
        //used to wait when changing the address until responses can be handled
        private CountdownEvent _changeAddressWait = new CountdownEvent(0);

        public Action TimeoutCallback;

        public KmpCommunication(IDataLink dataLink, ISerialMedia serialSettings, uint retries)
        {
            _dataLink = dataLink;
            SerialSettings = serialSettings;
            ErrorList = new Queue<KmpFrame>();
            FrameList = new Queue<KmpFrame>();
            Retries = retries;
            _lastError = null;
            _lastFrame = null;
            _dataLink.OnError += Error;
            _dataLink.OnSucces += Succes;
            _asyncWaitHandle.Set();
        }

        /// <summary>
        /// Does the entire APL communication with one MTU
        /// </summary>
        /// <remarks>Gets the data from the MTU after sending the outgoing frame</remarks>
        /// <param name="outgoing">Data to send in an Apl layer</param>
        /// <returns>Incoming data from the MTU, converted into an Apl layer frame</returns>
        public AplFrame GetData(AplFrame outgoing)
        {
            // Held reset during a sync exchange so async Send waits until GetData has finished.
            _asyncWaitHandle.Reset();
            _retryCounter = 0;
            int iterations = 0;
            // Retries counts extra attempts, so Retries = 2 allows three sends in total.
            while (_retryCounter < Retries + 1)
            {
                Logger.Frame(outgoing.ToList(), "Sending Apl frame ", FrameLayer.APL);
                iterations++;

                // TryAddCount fails once the count has reached zero, so Reset(1) restarts it; this
                // keeps address changes blocked while replies are pending.
                if (!_changeAddressWait.TryAddCount(1))
                {
                    _changeAddressWait.Reset(1);
                }
                Logger.Info($"Sending sync wait count is {_changeAddressWait.CurrentCount}");

                _dataLink.Send(outgoing.ToList(), FrameType.Sync);

                // Blocks with no timeout; the data link must always raise OnSucces or OnError for
                // a sync frame or this never returns.
                _waitHandle.WaitOne();

                // Only timeouts and bad CRCs are retried; any other status, including a device
                // error, ends the loop.
                if (_respV2.Status == Status.Timeout || _respV2.Status == Status.BadCrc)
                {
                    Logger.Info("There was a timeout after {0} retries ", _retryCounter);
                    _retryCounter++;
                    // Error already queued this frame before releasing the wait handle, so the
                    // dequeue removes that entry.
                    KmpFrame frame = ErrorList.Dequeue();
                    Logger.Info("The timeout was of type: {0} ", frame.FrameError);
                    TimeoutCallback?.Invoke();
                }
                else
                {
                    Logger.Frame(_respV2.ToList(), "Received this Apl frame ", FrameLayer.APL);
                    break;
                }
            }
            Logger.Info($"Reseting the address wait handle with: {iterations} handle count: {_changeAddressWait.CurrentCount}");
            // One count was added per attempt, so signalling them all lets pending address changes
            // proceed.
            _changeAddressWait.Signal(iterations);
            _asyncWaitHandle.Set();
            return _respV2;
        }

        /// <summary>
        /// Sends an Apl frame in async workflow
        /// </summary>
        /// <param name="frame">Outgoing Apl frame</param>
        public void Send(AplFrame frame)
        {
            _asyncWaitHandle.WaitOne();

            Logger.Frame(frame.ToList(), "Sending Apl frame as async ", FrameLayer.APL);

            if (!_changeAddressWait.TryAddCount(1))
            {
                _changeAddressWait.Reset(1);
            }
            Logger.Info($"Sending async wait count is {_changeAddressWait.CurrentCount}");

            _dataLink.Send(frame.ToList(), FrameType.Async);
        }
        /// <summary>
        /// Sets the basic address on the MTU if not address is set currently, otherwise continues as normal
        /// </summary>
        /// <remarks>Returns true if the MTU address has been set succesfully, false if any commination should be halted manually</remarks>
        /// <param name="destination">Destination MTU</param>
        public bool SetBasicAddress(byte destination)
        {
            Logger.Info($"Changing basic address wait count is {_changeAddressWait.CurrentCount}");
            // Waits at most 500 ms for outstanding replies; false means the address was not
            // changed.
            if (!_changeAddressWait.Wait(500)) return false;
            _dataLink.SetBasicAddress(destination);
            return true;
        }
        /// <summary>
        /// Sets the extended address on the MTU if no address is set currently, otherwise continues as normal
        /// </summary>
        /// <remarks>Returns true if the MTU address has been set succesfully, false if any communication should be halted manually</remarks>
        /// <param name="destination">Destination MTU</param>
        /// <param name="source">Printing GUI serial number</param>
        /// <param name="rev">Revision of com device</param>
        public bool SetExtendedAddress(ushort destination, ushort source, ExtendedRevision rev)
        {
            Logger.Info($"Changing extended address wait count is {_changeAddressWait.CurrentCount}");
            if (!_changeAddressWait.Wait(500)) return false;
            _dataLink.SetExtendedAddress(destination, source, rev);
            return true;
        }

        public void PreAmble()
        {
            _dataLink.PreAmble();
        }

        private void Succes(KmpFrame frame)
        {
            Logger.Frame(frame.AplResponse.ToList(), "This frame was received succesfully ", FrameLayer.APL);
            if (frame.FrameType == FrameType.Sync)
            {
                Logger.Info("Valid frame received in sync workflow");
                _respV2 = frame.AplResponse;
                _lastFrame = frame;
                _waitHandle.Set();
            }
            else
            {
                Logger.Info("Valid frame received in async workflow");
                FrameList.Enqueue(frame);
                _lastFrame = frame;
                AsyncFramesReady?.Invoke(frame.Status);
                // Each async reply releases the count added by its Send.
                _changeAddressWait.Signal();
            }
        }

        private void Error(KmpFrame frame)
        {
            Logger.Frame(frame.AplResponse.ToList(), "This frame was an error ", FrameLayer.APL);
            // ErrorList holds at most 30 frames, dropping the oldest first.
            if (ErrorList.Count >= 30)
                ErrorList.Dequeue();
            ErrorList.Enqueue(frame);
            _lastError = frame;
            if (frame.FrameType == FrameType.Sync)
            {
                Logger.Info($"Error frame received in sync workflow. Error {frame.FrameError}");
                // The sync caller sees Command.Unknown with the error status, so command checks
                // are skipped only because the status is not Ack.
                _respV2 = new AplFrame() { Command = Command.Unknown, Status = frame.Status };
                _waitHandle.Set();
            }
            else
            {
                Logger.Info($"Error frame received in async workflow. Error {frame.FrameError}");
                FrameList.Enqueue(frame);
                _lastFrame = frame;
                AsyncFramesReady?.Invoke(frame.Status);
                _changeAddressWait.Signal();
            }
        }
    }
}
