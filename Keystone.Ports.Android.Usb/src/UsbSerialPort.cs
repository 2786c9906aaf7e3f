/*
 * Adapts a USB-attached serial device on Android to the INativeSerial interface, using the
 * UsbSerial driver library to find devices and open ports. Devices are found through a prober
 * whose default probe table gets one extra vendor/product entry, and port names are USB device
 * names. Opening looks up the driver and port for PortName, checks or requests USB permission,
 * then opens the device connection. After CreateSerialBuffer and StartMonitor, two background
 * loops move bytes, one draining the shared write buffer to the port and one filling the shared
 * read buffer from it, each under that buffer's lock. Close cancels both loops and closes the
 * port.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Hoho.Android.UsbSerial.Driver;
using Hoho.Android.UsbSerial.Util;
using Keystone.Ports;

namespace Keystone.Ports.Android.Usb
{
    public class UsbSerialPort : INativeSerial
    {
        /// <summary>
        /// The same action string names the PendingIntent broadcast and the receiver's filter, so
        /// the permission result reaches the receiver registered in RequestPortPermission.
        /// </summary>
        static string ACTION_USB_PERMISSION = "com.android.example.USB_PERMISSION";

        private UsbManager _usbManager;
        private Context _context;
        private UsbSerialProber _prober;
        private Hoho.Android.UsbSerial.Driver.UsbSerialPort _port;
        private SerialBuffer _buffer;

        public UsbSerialPort(UsbManager usbManager, Context context)
        {
            _usbManager = usbManager;
            _context = context;
            // Maps vendor 0x17A8, product 0x0001 to the CP21xx driver, so FindAllDrivers also
            // reports that device along with the default entries.
            ProbeTable customTable = UsbSerialProber.DefaultProbeTable;
            customTable.AddProduct(0x17A8, 0x0001, typeof(Cp21xxSerialDriver));
            _prober = new UsbSerialProber(customTable);
            IsOpen = false;
        }


        public string[] GetPortNames()
        {
            // Each name is the Android USB device name, the same value Open and OpenAsync later
            // match against PortName.
            return _prober.FindAllDrivers(_usbManager).Select(port => port.Device.DeviceName).ToArray();
        }

        #region INativeSerial Members

        public bool IsRunning { get; } = true;

        /// <summary>
        /// Closing only when open keeps Dispose from calling Close before any port was opened.
        /// </summary>
        public void Dispose()
        {
            if (IsOpen)
                Close();
        }

        public string Version { get; }
        public string PortName { get; set; }

        public Task<string> FindCandidatePortAsync(int delay, string portToFind)
        {
            // Returns the first detected device name, or null when no driver is found; delay and
            // portToFind are not read.
            return Task.FromResult(GetPortNames().FirstOrDefault());
        }

        public Task<string[]> GetPortNamesAsync()
        {
            return Task.FromResult(GetPortNames());
        }

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public bool DiscardNull { get; set; }
        public byte ParityReplace { get; set; }
        public bool TxContinueOnXOff { get; set; }
        public int XOffLimit { get; set; }
        public int XOnLimit { get; set; }
        public bool BreakState { get; set; }
        public int DriverInQueue { get; set; }
        public int DriverOutQueue { get; set; }
        public int BytesToRead { get; }
        public int BytesToWrite { get; }
        public bool CDHolding { get; }
        public bool CtsHolding { get; }
        public bool DsrHolding { get; }
        public bool RingHolding { get; }
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public Handshake Handshake { get; set; }

        public void DiscardInBuffer()
        {
        }

        public void DiscardOutBuffer()
        {
        }

        public void GetPortSettings()
        {
        }

        public void SetPortSettings()
        {
            // Uses _port, so it must follow Open; only baud rate and data bits come from the
            // properties, while stop bits and parity are passed as fixed values.
            _port.SetParameters(BaudRate, DataBits, Hoho.Android.UsbSerial.Driver.StopBits.Two, Hoho.Android.UsbSerial.Driver.Parity.None);
        }

        public bool IsOpen { get; private set; }


        public void Open()
        {
            if (String.IsNullOrEmpty(PortName))
                throw new Exception("PortName is not valid");

            // First throws when no driver or port has a device name equal to PortName, so an
            // unknown or unplugged name fails here before any permission check.
            _port = _prober.FindAllDrivers(_usbManager)
                .First(u => u.Device.DeviceName == this.PortName)
                .Ports.First(p => p.Driver.Device.DeviceName == this.PortName);

            // Unlike OpenAsync, this path never asks the user and fails unless permission was
            // granted earlier.
            if (!_usbManager.HasPermission(_port.GetDriver().GetDevice()))
                throw new Exception("Did not get permission to open port");

            UsbDeviceConnection connection = _usbManager.OpenDevice(_port.GetDriver().GetDevice());
            _port.Open(connection);
            IsOpen = true;
        }

        public async Task OpenAsync()
        {
            if (String.IsNullOrEmpty(PortName))
                throw new Exception("PortName is not valid");

            _port = _prober.FindAllDrivers(_usbManager)
                .First(port => port.Device.DeviceName == this.PortName)
                .Ports.First(port => port.Driver.Device.DeviceName == this.PortName);

            if (!_usbManager.HasPermission(_port.GetDriver().GetDevice()))
            {
                // Awaits the permission broadcast; a denial throws, a grant falls through to
                // opening the device.
                bool gotPermission = await RequestPortPermission(_port.GetDriver().GetDevice());
                if (!gotPermission)
                    throw new Exception("Did not get permission to open port");
            }

            UsbDeviceConnection connection = _usbManager.OpenDevice(_port.GetDriver().GetDevice());
            _port.Open(connection);
            IsOpen = true;
        }

        /// <summary>
        /// Registers a one-shot receiver, then asks UsbManager for permission; the returned task
        /// completes only when the result broadcast arrives.
        /// </summary>
        public Task<bool> RequestPortPermission(UsbDevice usbDevice)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();
            var usbReciever = new UsbReciever(taskCompletionSource);

            PendingIntent permissionIntent = PendingIntent.GetBroadcast(_context, 0, new Intent(ACTION_USB_PERMISSION), 0);
            var intentFilter = new IntentFilter(ACTION_USB_PERMISSION);
            _context.RegisterReceiver(usbReciever, intentFilter);
            _usbManager.RequestPermission(usbDevice, permissionIntent);

            return taskCompletionSource.Task;
        }

        private class UsbReciever : global::Android.Content.BroadcastReceiver
        {
            TaskCompletionSource<bool> _completionSource;

            public UsbReciever(TaskCompletionSource<bool> completionSource)
            {
                _completionSource = completionSource;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // The result comes from the "permission" extra and counts as denied when the extra
                // is absent.
                bool permission = intent.GetBooleanExtra("permission", false);
                // Unregistering on the first broadcast makes each receiver handle one result, and
                // TrySetResult ignores any later attempt to complete the task.
                context.UnregisterReceiver(this);
                _completionSource.TrySetResult(permission);
            }
        }

        public void Close()
        {
            // Cancel only requests a stop; each loop notices at its next check, after its current
            // wait or read, and Close does not wait for them.
            writeCancel?.Cancel(false);
            readCancel?.Cancel(false);

            _port.Close();
            IsOpen = false;
        }

        public SerialBuffer CreateSerialBuffer(int readBuffer, int writeBuffer)
        {
            // The loops started by StartMonitor use this stored buffer rather than their argument,
            // so this must run before StartMonitor.
            _buffer = new SerialBuffer(readBuffer, writeBuffer, false);
            return _buffer;
        }


        private CancellationTokenSource readCancel;
        private CancellationTokenSource writeCancel;

        /// <summary>
        /// Needs an open port and a buffer from CreateSerialBuffer; both loops run on thread-pool
        /// threads until Close cancels them.
        /// </summary>
        public void StartMonitor(SerialBuffer buffer, string name)
        {
            writeCancel = new CancellationTokenSource();
            readCancel = new CancellationTokenSource();

            Task.Run(() => WriteTask());
            Task.Run(() => ReadTask());
        }

        private void WriteTask()
        {
            // Any exception, including one from the port write, ends the loop and the task returns
            // without raising it further.
            try
            {
                do
                {
                    // Wakes when data is signalled or after 500 ms, so an idle loop still reaches
                    // the cancellation check regularly.
                    _buffer.Serial.WriteBufferNotEmpty.WaitOne(500);
                    lock (_buffer.WriteLock)
                    {
                        // A continue inside a do-while jumps to the cancellation check, so an
                        // empty buffer just loops back to waiting.
                        if (_buffer.Serial.WriteBuffer.Length < 1)
                            continue;

                        byte[] buf = new byte[_buffer.Serial.WriteBuffer.ReadLength];
                        System.Array.Copy(_buffer.Serial.WriteBuffer.Array, _buffer.Serial.WriteBuffer.Start,
                            buf, 0, _buffer.Serial.WriteBuffer.ReadLength);

                        // The write lock stays held during this write, which may wait up to 500
                        // ms.
                        int writtenBytes = _port.Write(buf, 500);
                        // Only the bytes the driver reports as written are consumed; any remainder
                        // stays in the buffer for a later pass.
                        _buffer.Serial.WriteBufferConsume(writtenBytes);
                    }
                } while (!writeCancel.IsCancellationRequested);
            }
            catch (Exception)
            {


            }
        }

        private void ReadTask()
        {
            // As in WriteTask, an exception ends the read loop and the task returns quietly.
            try
            {
                do
                {
                    // Each pass waits 200 ms, plus up to 500 ms inside the port read.
                    Thread.Sleep(200);

                    int room;
                    lock (_buffer.ReadLock)
                        room = _buffer.Serial.ReadBuffer.Free;
                    if (room < 1)
                        continue;

                    // Never more than 1024 bytes nor more than the free space: with 3000 free the
                    // array holds 1024, with 100 free it holds 100.
                    byte[] buffer = new byte[Math.Min(1024, room)];

                    int numBytesRead = _port.Read(buffer, 500);
                    if (numBytesRead > 0)
                    {
                        lock (_buffer.ReadLock)
                        {
                            // Bytes are copied at the read buffer's End, in two parts when they pass the
                            // array's end; each read is limited to the free space, so no unread byte is
                            // overwritten.
                            int first = Math.Min(numBytesRead, _buffer.Serial.ReadBuffer.WriteLength);
                            System.Array.Copy(buffer, 0, _buffer.Serial.ReadBuffer.Array, _buffer.Serial.ReadBuffer.End, first);
                            _buffer.Serial.ReadBufferProduce(first);
                            // Example: 100 bytes read with WriteLength 60 puts 60 at End, then the
                            // other 40 at End after the first produce; when all fit, this copy and
                            // produce handle zero bytes.
                            System.Array.Copy(buffer, first, _buffer.Serial.ReadBuffer.Array, _buffer.Serial.ReadBuffer.End, numBytesRead - first);
                            _buffer.Serial.ReadBufferProduce(numBytesRead - first);
                        }
                    }
                } while (!readCancel.IsCancellationRequested);
            }
            catch (Exception)
            {


            }
        }

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;
        public event EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;
        public event EventHandler<SerialPinChangedEventArgs> PinChanged;

        #endregion
    }
}
