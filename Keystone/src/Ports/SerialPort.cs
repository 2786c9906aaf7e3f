using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Keystone.Ports
{
    /// <summary>
    /// A serial port as a Stream over an INativeSerial. Open copies the settings to the native
    /// port, opens it and starts its monitor on a new SerialBuffer; Write queues bytes in that
    /// buffer and reads take what the native port received.
    /// </summary>
    public class SerialPort : Stream
    {
        private const int ReadBufferSize = 4096;
        private const int WriteBufferSize = 4096;

        private readonly INativeSerial _native;
        private SerialBuffer _buffer;
        private Task _pendingRead;

        public SerialPort(string portName, int baudRate, int dataBits, Parity parity, StopBits stopBits, INativeSerial nativeSerial)
        {
            _native = nativeSerial ?? throw new ArgumentNullException(nameof(nativeSerial));
            PortName = portName;
            BaudRate = baudRate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public bool DtrEnable { get; set; }
        public override int ReadTimeout { get; set; } = Timeout.Infinite;
        public override int WriteTimeout { get; set; } = Timeout.Infinite;
        public override bool CanTimeout => true;

        public bool IsOpen => _buffer != null && _native.IsOpen;

        public void Open()
        {
            if (IsOpen) throw new InvalidOperationException("The port is already open.");
            _native.PortName = PortName;
            _native.BaudRate = BaudRate;
            _native.DataBits = DataBits;
            _native.Parity = Parity;
            _native.StopBits = StopBits;
            _native.DtrEnable = DtrEnable;
            _native.Open();
            if (!_native.IsOpen) throw new IOException("Could not open port " + PortName);
            _native.SetPortSettings();
            var buffer = _native.CreateSerialBuffer(ReadBufferSize, WriteBufferSize);
            _native.StartMonitor(buffer, PortName);
            _buffer = buffer;
        }

        /// <summary>
        /// Closes the native port and ends a pending read (it completes with 0 bytes while IsOpen
        /// is false), so a read started before Close never runs on after the next Open.
        /// </summary>
        public override void Close()
        {
            var buffer = _buffer;
            _buffer = null;
            if (buffer == null) return;
            buffer.Close();
            if (_native.IsOpen) _native.Close();
            if (_pendingRead != null) Task.WaitAny(new[] { _pendingRead }, 1000);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var serialBuffer = _buffer ?? throw new InvalidOperationException("The port is closed.");
            int read = serialBuffer.Read(buffer, offset, count, ReadTimeout);
            if (read == 0 && IsOpen) throw new TimeoutException("The read timed out.");
            return read;
        }

        /// <summary>
        /// Waits for data without a timeout: the read stays pending until bytes arrive or the port
        /// closes, as the one read SerialAsyncRead keeps open expects.
        /// </summary>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            var serialBuffer = _buffer ?? throw new InvalidOperationException("The port is closed.");
            var read = serialBuffer.ReadAsync(buffer, offset, count, state);
            _pendingRead = callback == null ? read : read.ContinueWith(t => callback(t), TaskScheduler.Default);
            return read;
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            return ((Task<int>)asyncResult).GetAwaiter().GetResult();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            var serialBuffer = _buffer ?? throw new InvalidOperationException("The port is closed.");
            serialBuffer.Write(buffer, offset, count);
        }

        public override void Flush()
        {
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
