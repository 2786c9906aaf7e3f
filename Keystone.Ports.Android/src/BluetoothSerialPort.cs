/*
 * Implements INativeSerial over an Android Bluetooth RFCOMM socket and also acts as the
 * BroadcastReceiver for its own discovery and bonding broadcasts. Starting discovery registers
 * this object for device-found intents, and OnReceive adds each new device by address to
 * _foundBluetoothDevices, signalling _autoDiscoveryEvent when the sought name appears. Open
 * resolves PortName against bonded devices first and discovered ones second, then connects a
 * socket. StartMonitor then runs two background loops that move bytes between the socket streams
 * and the shared SerialBuffer under its write and read locks. Close cancels those loops, so it
 * needs StartMonitor to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Java.IO;
using Java.Lang;
using Java.Util;
using Keystone.Types;
using Exception = System.Exception;
using String = System.String;
using Thread = System.Threading.Thread;
namespace Keystone.Ports.Android
{
    public class BluetoothSerialPort : BroadcastReceiver, INativeSerial, IDisposable
    {
        /// <summary>
        /// Set by OnReceive when the device named in _portToFind is reported, so
        /// FindCandidatePortAsync can stop waiting before its full delay.
        /// </summary>
        private readonly AutoResetEvent _autoDiscoveryEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set by OnReceive once the bond state of _bondDevice reaches a final value; BondAsync
        /// blocks on it.
        /// </summary>
        private readonly AutoResetEvent _bondEvent = new AutoResetEvent(false);

        private BluetoothDevice bluetoothDevice;
        private BluetoothAdapter bluetoothAdapter;
        private BluetoothSocket bluetoothSocket;
        private SerialBuffer m_buffer;

        private global::Android.Content.Context _context;
        private BluetoothManager _bluetoothManager;
        /// <summary>
        /// Filled by OnReceive with one entry per address; only FindCandidatePortAsync clears it,
        /// so GetPortNamesAsync, Open and Bond also see devices from earlier scans.
        /// </summary>
        private List<BluetoothDevice> _foundBluetoothDevices;

        /// <summary>
        /// Substrings a device name must contain for the device to count as a candidate port.
        /// </summary>
        private readonly List<string> _nameFilter;

        private string m_portName;
        private int m_baudRate;
        private bool m_isOpen;
        private bool m_isRunning;
        /// <summary>
        /// Exact device name sought by FindCandidatePortAsync; OnReceive reads it on the broadcast
        /// thread.
        /// </summary>
        private string _portToFind;
        private CancellationTokenSource readCancel;
        private CancellationTokenSource writeCancel;

        private BluetoothDevice _bondDevice;
        /// <summary>
        /// Written by OnReceive before it sets _bondEvent, then returned by BondAsync.
        /// </summary>
        private bool _bondStatus = false;

        public BluetoothSerialPort(BluetoothManager bluetoothManager, global::Android.Content.Context context, List<string> nameFilter)
        {
            _bluetoothManager = bluetoothManager;
            _context = context;
            bluetoothAdapter = _bluetoothManager.Adapter;
            _foundBluetoothDevices = new List<BluetoothDevice>();
            _nameFilter = nameFilter;
        }

        public string Version => "0.1";

        public string PortName
        {
            get => m_portName;
            set => m_portName = value;
        }

        public int BaudRate
        {
            get => m_baudRate;
            set => m_baudRate = value;
        }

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

        /// <summary>
        /// Counts and pin states are constants; data moves only through the SerialBuffer in the
        /// monitor loops.
        /// </summary>
        public int BytesToRead => 0;

        public int BytesToWrite => 0;

        public bool CDHolding => false;

        public bool CtsHolding => false;

        public bool DsrHolding => false;

        public bool RingHolding => false;

        public bool DtrEnable { get; set; }

        public bool RtsEnable { get; set; }

        public Handshake Handshake { get; set; }

        public bool IsOpen => m_isOpen;
        public bool IsRunning => m_isRunning;

        public event System.EventHandler<SerialDataReceivedEventArgs> DataReceived;
        public event System.EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;
        public event System.EventHandler<SerialPinChangedEventArgs> PinChanged;
        public event Action<string> NewPortFound;

        /// <summary>
        /// Cancellation is only noticed by each loop at its next condition check; closing the
        /// socket here stops further stream use.
        /// </summary>
        public void Close()
        {
            writeCancel.Cancel(false);
            readCancel.Cancel(false);
            bluetoothSocket.Close();
            m_isRunning = false;
            m_isOpen = false;
        }

        /// <summary>
        /// The stored buffer serves the monitor loops unless StartMonitor is handed a different
        /// one.
        /// </summary>
        public SerialBuffer CreateSerialBuffer(int readBuffer, int writeBuffer)
        {
            m_buffer = new SerialBuffer(readBuffer, writeBuffer, false);
            return m_buffer;
        }

        public void DiscardInBuffer()
        {
        }

        public void DiscardOutBuffer()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Lists only already-paired devices that pass IsBondedDeviceMatch; no scan is started.
        /// </summary>
        public string[] GetPortNames()
        {
            return bluetoothAdapter.BondedDevices.Where(IsBondedDeviceMatch).Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Scans for a fixed 5 seconds and then stops; returns null when discovery cannot start,
        /// and because the list is not cleared, names from earlier scans are included.
        /// </summary>
        public async Task<string[]> GetPortNamesAsync()
        {
            var result = await StartDiscoveryAsync();
            if (result == false) return null;
            //Give some time for discovery
            await Task.Delay(5000);
            result = await CancelDiscoveryAsync();

            return _foundBluetoothDevices.Where(IsDiscoveredDeviceMatch).Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Exact matches on portToFind win; otherwise the first discovered device passing the name
        /// and type filter is returned, or null if none does. delay is in milliseconds.
        /// </summary>
        public async Task<string> FindCandidatePortAsync(int delay, string portToFind = "")
        {
            _portToFind = portToFind;

            _foundBluetoothDevices.Clear();
            var result = await StartDiscoveryAsync();
            if (result == false)
                return null;

            // Clears a signal left over from an earlier scan so the wait below does not return at
            // once.
            _autoDiscoveryEvent.Reset();
            // This wait blocks the calling thread until OnReceive signals or the delay expires.
            _autoDiscoveryEvent.WaitOne(delay);
            result = await CancelDiscoveryAsync();

            if (string.IsNullOrEmpty(_portToFind) == false)
            {
                var found = _foundBluetoothDevices.FirstOrDefault(IsPortToFind);
                if (found != null)
                    return found.Name;
            }

            return _foundBluetoothDevices.Where(IsCandidateDevice).Select(x => x.Name).FirstOrDefault();
        }

        public void GetPortSettings()
        {
        }

        /// <summary>
        /// Throws when PortName is empty or no device carries that name, but a failed connection is
        /// swallowed and only leaves IsOpen false, so callers must check IsOpen afterwards.
        /// </summary>
        public void Open()
        {
            if (string.IsNullOrEmpty(PortName))
            {
                throw new Exception("No ports found");
            }

            // A paired device is preferred over one seen in discovery when both share the name.
            bluetoothDevice = bluetoothAdapter.BondedDevices.Where(IsBondedPort).FirstOrDefault();

            if (bluetoothDevice == null)
                bluetoothDevice = _foundBluetoothDevices.Where(IsFoundPort).FirstOrDefault();

            if (bluetoothDevice != null)
            {
                try
                {
                    // Connect blocks until the link is up or throws, which the catch turns into
                    // IsOpen false.
                    bluetoothSocket = bluetoothDevice.CreateInsecureRfcommSocketToServiceRecord(UUID.FromString("00001101-0000-1000-8000-00805f9b34fb"));
                    bluetoothSocket.Connect();

                    m_isOpen = true;
                }
                catch
                {
                    m_isOpen = false;
                }
            }
            else
            {
                throw new Exception("Unable to open port");
            }

        }

        /// <summary>
        /// Sends a fixed 12-byte sequence over the open socket without waiting for the write to
        /// finish; Open must have succeeded first.
        /// </summary>
        public void SetPortSettings()
        {
            byte[] d = { 254, 254, 0x42, 0x4c, 0x55, 0x45, 0x30, 0x38, 0x4e, 0x32, 0x32, 0xff };
            bluetoothSocket.OutputStream.WriteAsync(d, 0, d.Length); 
        }

        /// <summary>
        /// Each call creates fresh token sources, so loops started by an earlier call keep their
        /// old tokens.
        /// </summary>
        public void StartMonitor(SerialBuffer buffer, string name)
        {
            m_buffer = buffer;
            m_isRunning = true;

            writeCancel = new CancellationTokenSource();
            readCancel = new CancellationTokenSource();

            Task.Run(() => WriteTask());
            Task.Run(() => ReadTask());
        }

        /// <summary>
        /// Waking at least every 500 ms lets the loop see cancellation even when nothing is queued.
        /// Any exception, including a cancelled write, ends the loop silently without changing
        /// IsRunning.
        /// </summary>
        private void WriteTask()
        {
            try
            {
                do
                {
                    m_buffer.Serial.WriteBufferNotEmpty.WaitOne(500);

                    lock (m_buffer.WriteLock)
                    {
                        // In a do-while, continue jumps to the cancellation check, so an empty
                        // buffer still lets the loop exit.
                        if (m_buffer.Serial.WriteBuffer.Length < 1)
                            continue;

                        // The write is waited on, so the bytes are consumed from the buffer
                        // only after the stream finishes sending them.
                        bluetoothSocket.OutputStream.WriteAsync(m_buffer.Serial.WriteBuffer.Array, m_buffer.Serial.WriteBuffer.Start, m_buffer.Serial.WriteBuffer.ReadLength, writeCancel.Token).Wait();
                        m_buffer.Serial.WriteBufferConsume(m_buffer.Serial.WriteBuffer.ReadLength);
                    }


                } while (writeCancel.IsCancellationRequested == false);
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Polls every 100 ms while no data is waiting, reads into the free space that starts at
        /// End, and commits the count with ReadBufferProduce. Any exception ends the loop and
        /// clears IsRunning.
        /// </summary>
        private void ReadTask()
        {
            try
            {
                do
                {
                    if (bluetoothSocket.InputStream.IsDataAvailable())
                    {
                        // Result blocks until the read completes; only the commit below takes
                        // ReadLock, so the read itself runs outside the lock.
                        var value = bluetoothSocket.InputStream.ReadAsync(m_buffer.Serial.ReadBuffer.Array, m_buffer.Serial.ReadBuffer.End, m_buffer.Serial.ReadBuffer.WriteLength, readCancel.Token).Result;

                        if (value > 0)
                        {
                            lock (m_buffer.ReadLock)
                            {
                                m_buffer.Serial.ReadBufferProduce(value);
                            }
                        }


                    }
                    else
                    {
                        Thread.Sleep(100);
                        // Jumps to the cancellation check rather than reading.
                        continue;
                    }

                } while (readCancel.IsCancellationRequested == false);
            }
            catch (Exception)
            {
                m_isRunning = false;
            }
        }

        /// <summary>
        /// Handles two broadcast kinds: device-found during discovery and bond-state changes during
        /// BondAsync.
        /// </summary>
        public override void OnReceive(global::Android.Content.Context context, Intent intent)
        {
            //Find a bluetooth device
            if (intent.Action == BluetoothDevice.ActionFound)
            {
                var device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                // A device reported several times in one scan is kept once, compared by address.
                if (_foundBluetoothDevices.All(bd => bd.Address != device.Address))
                    _foundBluetoothDevices.Add(device);

                if (string.IsNullOrEmpty(_portToFind) == false)
                {
                    // The sought device must match exactly and also contain one of the filter
                    // strings before the wait is ended and NewPortFound fires.
                    if (_nameFilter.Any(x => device?.Name?.Contains(x) == true) && device?.Name?.Equals(_portToFind) == true)
                    {
                        _autoDiscoveryEvent.Set();
                        NewPortFound?.Invoke(device.Name);
                    }
                }
                else
                {
                    if (device?.Name?.Equals(_portToFind) == true)
                    {
                        _autoDiscoveryEvent.Set();
                        NewPortFound?.Invoke(device.Name);
                    }
                }
            }

            if (intent.Action == BluetoothDevice.ActionBondStateChanged)
            {
                int bond = (int)intent.GetIntExtra(BluetoothDevice.ExtraBondState, 0);
                int prev = (int)intent.GetIntExtra(BluetoothDevice.ExtraPreviousBondState, 0);
                var recBluetoothDevice = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);

                // Bonding is an intermediate state, so only a final state wakes BondAsync; Bonded
                // gives true and any other final state gives false.
                if (bond == (int)global::Android.Bluetooth.Bond.Bonding) return;
                // _bondDevice is assigned only in BondAsync, which must have run before a
                // bond-state broadcast arrives.
                if (_bondDevice.Address == recBluetoothDevice.Address)
                {
                    if (bond == (int)global::Android.Bluetooth.Bond.Bonded) _bondStatus = true;
                    else _bondStatus = false;
                    _bondEvent.Set();
                }
            }
        }

        /// <summary>
        /// Registers only for device-found broadcasts and returns false without scanning when the
        /// adapter is off.
        /// </summary>
        public bool StartDiscovery()
        {
            if (bluetoothAdapter.IsEnabled)
            {
                IntentFilter i = new IntentFilter(BluetoothDevice.ActionFound);
                _context.RegisterReceiver(this, i);
                return bluetoothAdapter.StartDiscovery();
            }

            return false;
        }

        /// <summary>
        /// Runs on the thread pool; a failed registration is ignored so discovery still starts.
        /// </summary>
        public async Task<bool> StartDiscoveryAsync()
        {
            return await Task.Run(() =>
            {
                if (bluetoothAdapter.IsEnabled)
                {
                    try
                    {
                        IntentFilter i = new IntentFilter(BluetoothDevice.ActionFound);
                        _context.RegisterReceiver(this, i);
                    }
                    catch
                    {
                        //nothing
                    }

                    return bluetoothAdapter.StartDiscovery();
                }
                return false;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Unregister errors, such as when the receiver is not registered, are ignored so discovery
        /// is still cancelled.
        /// </summary>
        public bool CancelDiscovery()
        {
            try
            {
                _context.UnregisterReceiver(this);
            }
            catch
            {
                //nothing
            }
            return bluetoothAdapter.CancelDiscovery();
        }

        public async Task<bool> CancelDiscoveryAsync()
        {
            return await Task.Run(() =>
            {
                try
                {
                    _context.UnregisterReceiver(this);
                }
                catch
                {
                    //nothing
                }
                return bluetoothAdapter.CancelDiscovery();
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Only a Classic-type device from the discovered list qualifies; CreateBond returns
        /// without waiting for pairing to finish.
        /// </summary>
        public bool Bond(string name)
        {
            var device = _foundBluetoothDevices.FirstOrDefault((bds => bds.Name == name && bds.Type == BluetoothDeviceType.Classic));
            return device?.CreateBond() == true;
        }

        /// <summary>
        /// Returns true at once when a paired device already has the name; otherwise starts bonding
        /// and waits with no timeout until OnReceive reports the outcome. The finally block
        /// unregisters this receiver, which also drops any device-found registration.
        /// </summary>
        public async Task<bool> BondAsync(string name)
        {
            return await Task.Run(() =>
            {
                try
                {
                    IntentFilter i = new IntentFilter(BluetoothDevice.ActionBondStateChanged);
                    _context.RegisterReceiver(this, i);

                    _bondDevice = _foundBluetoothDevices.FirstOrDefault(bds => bds.Name == name && bds.Type == BluetoothDeviceType.Classic);

                    if (bluetoothAdapter.BondedDevices.Any(d => d.Name == name))
                    {
                        return true;
                    }
                    else if (_bondDevice != null)
                    {
                        if (!_bondDevice.CreateBond())
                            return false;
                        _bondEvent.WaitOne();
                    }

                    return _bondStatus;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    _context.UnregisterReceiver(this);
                }

            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the adapter to turn on; true means the request started, not that the adapter is
        /// already on.
        /// </summary>
        public bool EnableBluetooth()
        {
            return bluetoothAdapter.Enable();
        }

        public async Task<bool> EnableBluetoothAsync()
        {
            return await Task.Run(() =>
            {
                return bluetoothAdapter.Enable();
            }).ConfigureAwait(false);

        }

        public bool IsScanning => bluetoothAdapter.IsDiscovering;
        public bool IsBluetoothEnabeled => bluetoothAdapter.IsEnabled;

        /// <summary>
        /// Paired devices must report major class 0x1F00 and contain a filter string ignoring case;
        /// with filter "abc", a paired "XABC1" passes here but a discovered "XABC1" fails the
        /// case-sensitive discovery test.
        /// </summary>
        private bool IsBondedDeviceMatch(BluetoothDevice bd)
        {
            return ((int)bd.BluetoothClass.MajorDeviceClass == 0x1F00) &&
                   _nameFilter.Any(x => bd.Name.Contains(x, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Accepts Classic or Dual devices whose name contains a filter string case-sensitively; a
        /// null name never matches.
        /// </summary>
        private bool IsDiscoveredDeviceMatch(BluetoothDevice x)
        {
            return ((x.Type == BluetoothDeviceType.Classic || x.Type == BluetoothDeviceType.Dual)
                    && _nameFilter.Any(y => x.Name?.Contains(y) == true));
        }

        private bool IsPortToFind(BluetoothDevice bd)
        {
            return bd?.Name?.Equals(_portToFind) == true;
        }

        /// <summary>
        /// Applies the same test as IsDiscoveredDeviceMatch to pick the fallback device in
        /// FindCandidatePortAsync.
        /// </summary>
        private bool IsCandidateDevice(BluetoothDevice x)
        {
            return ((x.Type == BluetoothDeviceType.Classic || x.Type == BluetoothDeviceType.Dual)
                    && _nameFilter.Any(y => x.Name?.Contains(y) == true));
        }

        /// <summary>
        /// Open compares names to PortName exactly and case-sensitively, here and in IsFoundPort.
        /// </summary>
        private bool IsBondedPort(BluetoothDevice bd)
        {
            return bd.Name == PortName;
        }

        private bool IsFoundPort(BluetoothDevice bd)
        {
            return bd.Name == PortName;
        }
    }
}
