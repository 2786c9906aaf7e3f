/*
 * Adapts a serial port to IPhysicalMedia with a self-repeating asynchronous read. DoRead starts
 * BeginRead into a fixed buffer; EndRead copies the bytes received into SerialInputBuffer, raises
 * SerialDataReceived and starts the next read. Writes go straight to the port. Open starts the
 * loop only when _needToRead is set, which the constructor and Close do, so reopening does not
 * start a second read.
 */
namespace Keystone.Protocol.Phl
{
    using System;
    using System.IO;
    using System.Diagnostics.CodeAnalysis;
    using Keystone.Ports;
    using Keystone.Utilities.Log;
    using ILog = Keystone.Utilities.Log.ILog;
    using SerialPort = Keystone.Ports.SerialPort;
    using StopBits = Keystone.Ports.StopBits;

    [ExcludeFromCodeCoverage]
    internal class SerialAsyncRead : IPhysicalMedia, ISerialMedia
    {
        private static readonly ILog Logger = LogManager.GetLog(typeof(SerialAsyncRead));
        public ICircularBuffer<byte> SerialInputBuffer { get; private set; }

        public event Action SerialDataReceived;
        public event Action<IOException> SerialError;

        private SerialPort _serialPort;
        private byte[] _serialBuffer;
        private int _bufferSize;
        /// <summary>
        /// True when no read loop runs on an open port; Open starts one and clears the flag.
        /// </summary>
        private bool _needToRead;
        private IAsyncResult _localAsyncResult;

        public string PortName { get {return _serialPort.PortName; }set { _serialPort.PortName = value; } }

        public int Baud { get { return _serialPort.BaudRate; } set { _serialPort.BaudRate = value; } }

        public Parity Parity { get { return _serialPort.Parity; } set { _serialPort.Parity = value; } }
        public StopBits StopBits { get { return _serialPort.StopBits; } set { _serialPort.StopBits = value; } }

        public int DataBits { get { return _serialPort.DataBits; } set { _serialPort.DataBits = value; } }
        public bool IsOpen { get { return _serialPort.IsOpen; } }

        public void Open()
        {
            // The read timeout is set to 10000 ms before every open.
            _serialPort.ReadTimeout = 10000;
            _serialPort.Open();
            if (_needToRead)
            {
                DoRead();
                _needToRead = false;
            }
        }
        public void Close()
        {
            _needToRead = true;
            _serialPort.Close();
        }

        public SerialAsyncRead(SerialPort port, int bufSize)
        {
            _needToRead = true;
            _bufferSize = bufSize;
            _serialBuffer = new byte[_bufferSize];
            SerialInputBuffer = new CircularBuffer<byte>(_bufferSize);
            for (int i = 0; i < _bufferSize; i++)
            {
                _serialBuffer[i] = 0xFF;
            }
            _serialPort = port;
            _serialPort.DtrEnable = true;
        }

        private void DoRead()
        {
            if (_serialPort.IsOpen)
            {
                _localAsyncResult = _serialPort.BeginRead(_serialBuffer, 0, _serialBuffer.Length, EndRead, null);
            }
        }

        /// <summary>
        /// Runs on the thread that completes the read, so SerialDataReceived handlers run there
        /// too. If the port is closed, the loop ends without another BeginRead, and Open restarts
        /// it.
        /// </summary>
        private void EndRead(IAsyncResult ar)
        {
            try
            {
                if (!_serialPort.IsOpen) return;
                int readlenght = _serialPort.EndRead(ar);
                for (int i = 0; i < readlenght; i++)
                {
                    SerialInputBuffer.Add(_serialBuffer[i]);
                }
                // Invoked only when a handler is attached; otherwise the data stays in the
                // buffer and reading continues.
                SerialDataReceived?.Invoke();
                DoRead();
            }
            catch (IOException ex)
            {
                Logger.Error(ex);
                SerialError?.Invoke(ex);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(ex);
                //this is caused by the serialport being closed
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public void Write(byte[] data, int offset, int lenght)
        {
            _serialPort.Write(data,offset,lenght);
        }
    }
}
