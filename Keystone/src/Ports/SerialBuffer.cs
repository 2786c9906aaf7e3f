using System;
using System.Threading;
using System.Threading.Tasks;

namespace Keystone.Ports
{
    /// <summary>
    /// The bytes between a SerialPort (stream side) and an INativeSerial (the Serial side). The
    /// stream writes into WriteBuffer and reads from ReadBuffer; the native port drains
    /// WriteBuffer and fills ReadBuffer, each under its lock.
    /// </summary>
    public class SerialBuffer
    {
        private bool _closed;
        private TaskCompletionSource<int> _pendingRead;
        private byte[] _pendingBuffer;
        private int _pendingOffset;
        private int _pendingCount;

        public SerialBuffer(int readBuffer, int writeBuffer, bool pinned)
        {
            // pinned is accepted for the native ports; the arrays here are ordinary managed arrays.
            Serial = new SerialData(this, readBuffer, writeBuffer);
        }

        public object ReadLock { get; } = new object();
        public object WriteLock { get; } = new object();

        /// <summary>
        /// The native port's view of the buffer.
        /// </summary>
        public SerialData Serial { get; }

        /// <summary>
        /// Waits until at least one byte was received, the timeout (ms, -1 = none) passes, or the
        /// buffer is closed; returns the number of bytes copied, 0 when none arrived.
        /// </summary>
        internal int Read(byte[] buffer, int offset, int count, int timeout)
        {
            lock (ReadLock)
            {
                DateTime goal = DateTime.Now.AddMilliseconds(timeout);
                while (Serial.ReadBuffer.Length == 0 && !_closed)
                {
                    int wait = timeout < 0 ? Timeout.Infinite : (int)(goal - DateTime.Now).TotalMilliseconds;
                    if (timeout >= 0 && wait <= 0) return 0;
                    Monitor.Wait(ReadLock, wait);
                }
                return Serial.ReadBuffer.Take(buffer, offset, count);
            }
        }

        /// <summary>
        /// Completes with the bytes received as soon as there are any, or with 0 once the buffer
        /// is closed; no thread waits meanwhile. One such read can be pending at a time.
        /// </summary>
        internal Task<int> ReadAsync(byte[] buffer, int offset, int count, object state)
        {
            var read = new TaskCompletionSource<int>(state, TaskCreationOptions.RunContinuationsAsynchronously);
            lock (ReadLock)
            {
                if (_pendingRead != null) throw new InvalidOperationException("A read is already pending.");
                _pendingRead = read;
                _pendingBuffer = buffer;
                _pendingOffset = offset;
                _pendingCount = count;
                if (Serial.ReadBuffer.Length > 0 || _closed) CompletePendingRead();
            }
            return read.Task;
        }

        private void CompletePendingRead()
        {
            var read = _pendingRead;
            if (read == null) return;
            _pendingRead = null;
            read.SetResult(Serial.ReadBuffer.Take(_pendingBuffer, _pendingOffset, _pendingCount));
        }

        /// <summary>
        /// Queues the bytes for the native port, waiting for room while the buffer is full.
        /// </summary>
        internal void Write(byte[] buffer, int offset, int count)
        {
            lock (WriteLock)
            {
                while (count > 0)
                {
                    if (_closed) throw new InvalidOperationException("The port is closed.");
                    int n = Math.Min(count, Serial.WriteBuffer.Free);
                    if (n == 0)
                    {
                        Monitor.Wait(WriteLock, 500);
                        continue;
                    }
                    Serial.WriteBuffer.Append(buffer, offset, n);
                    Serial.WriteBufferNotEmpty.Set();
                    offset += n;
                    count -= n;
                }
            }
        }

        /// <summary>
        /// Ends a pending read (it returns 0) and refuses further writes.
        /// </summary>
        internal void Close()
        {
            lock (ReadLock)
            {
                _closed = true;
                CompletePendingRead();
                Monitor.PulseAll(ReadLock);
            }
            lock (WriteLock)
            {
                Monitor.PulseAll(WriteLock);
            }
        }

        public class SerialData
        {
            private readonly SerialBuffer _owner;

            internal SerialData(SerialBuffer owner, int readBuffer, int writeBuffer)
            {
                _owner = owner;
                ReadBuffer = new SerialRingBuffer(readBuffer);
                WriteBuffer = new SerialRingBuffer(writeBuffer);
            }

            public SerialRingBuffer ReadBuffer { get; }
            public SerialRingBuffer WriteBuffer { get; }

            /// <summary>
            /// Set while WriteBuffer holds bytes.
            /// </summary>
            public ManualResetEvent WriteBufferNotEmpty { get; } = new ManualResetEvent(false);

            /// <summary>
            /// Marks count bytes at ReadBuffer.End as received.
            /// </summary>
            public void ReadBufferProduce(int count)
            {
                lock (_owner.ReadLock)
                {
                    ReadBuffer.Produce(count);
                    _owner.CompletePendingRead();
                    Monitor.PulseAll(_owner.ReadLock);
                }
            }

            /// <summary>
            /// Drops count bytes from WriteBuffer.Start once the native port has sent them.
            /// </summary>
            public void WriteBufferConsume(int count)
            {
                lock (_owner.WriteLock)
                {
                    WriteBuffer.Consume(count);
                    if (WriteBuffer.Length == 0) WriteBufferNotEmpty.Reset();
                    Monitor.PulseAll(_owner.WriteLock);
                }
            }
        }
    }
}
