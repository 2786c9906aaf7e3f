/*
 * Screen for choosing the serial port used for meter communication. It lists the port names the
 * native serial layer reports, runs Bluetooth discovery after location, permission and adapter
 * checks, and appends newly found devices to DiscoveredBluetoothPorts without duplicates. Picking
 * a device through SelectedBond asks to pair and, once paired or if it is already a known port,
 * stores it as IOPort in Xamarin.Essentials preferences and in the static
 * ComportPicker.CurrentPort. SavePort instead writes the chosen port to
 * Application.Current.Properties["IOPort"], the key MC603SetupViewModel reads.
 */
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using Metertool.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using System.Threading;
using Xamarin.Essentials;
using Keystone.Ports;
using Preferences = Xamarin.Essentials.Preferences;
using INavigationService = Caliburn.Micro.Xamarin.Forms.INavigationService;

namespace PeldaVex.ViewModels
{
    public class OpticalEyePortViewModel : Screen
    {
        ComportPicker _comportPicker;
        INavigationService m_navigationService;
        IBluetoothService _bluetoothService;
        IDialogService _dialogService;
        INativeSerial _serialPort;
        List<string> m_ports;
        public string Icon { get; } = "PeldaVex.Icons.UI.ic_probe_24px.svg";
        private BindableCollection<string> _discoveredBluetoothPorts;

        /// <summary>
        /// The nativeSerial parameter is the ComportPicker; serialPort is the INativeSerial used
        /// for port names.
        /// </summary>
        public OpticalEyePortViewModel(ComportPicker nativeSerial, IBluetoothService bluetoothService, INativeSerial serialPort, IDialogService dialogService, INavigationService navigationService)
        {

            DisplayName = Resources.Communication;
            _comportPicker = nativeSerial;
            Ports = new List<string>();
            m_navigationService = navigationService;
            _bluetoothService = bluetoothService;
            _dialogService = dialogService;
            _serialPort = serialPort;

            DiscoveredBluetoothPorts = new BindableCollection<string>();

            // Discovery results reach the view only through this handler.
            _bluetoothService.PortFound += _bluetoothService_PortFound;
        }

        /// <summary>
        /// Raises DisplayName again once a view is attached, so the new view reads the title.
        /// </summary>
        protected override void OnViewAttached(object view, object context)
        {
            NotifyOfPropertyChange(() => DisplayName);
        }

        /// <summary>
        /// A found name is skipped if it is already in Ports or DiscoveredBluetoothPorts; finding
        /// "Probe1" twice adds it once.
        /// </summary>
        private void _bluetoothService_PortFound(string obj)
        {
            bool inList = false, inListSerial = false;
            foreach (string item in Ports)
            {
                if (item.Equals(obj))
                {
                    inListSerial = true;
                }
            }
            if (!inListSerial)
            {
                foreach (string item in DiscoveredBluetoothPorts)
                {
                    if (item.Equals(obj))
                    {
                        inList = true;
                        continue;
                    }
                }

                if (!inList)
                {
                    DiscoveredBluetoothPorts.Add(obj);
                }
            }
        }

        /// <summary>
        /// Each activation resets the list to the currently known port names; if that fails the
        /// list may stay empty.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                DiscoveredBluetoothPorts.Clear();
                DiscoveredBluetoothPorts.AddRange(_serialPort.GetPortNames());
            }
            catch (Exception)
            {

            }
            return base.OnActivateAsync(cancellationToken);
        }

        public string IOPort
        {
            get
            {
                // Falls back to "No probe selected" when nothing is stored.
                string port = Preferences.Get("SelectedComport", "No probe selected");
                // A stored port that is no longer reported is wiped from preferences and shown as
                // "", so reading this property can change stored state.
                if (_serialPort.GetPortNames().Contains(port))
                {
                    return port;
                }
                else
                {
                    Preferences.Set("SelectedComport", "");
                    return "";
                }

            }
            // Persists the port, publishes it statically on ComportPicker and refreshes the
            // binding.
            set
            {
                Preferences.Set("SelectedComport", value);
                ComportPicker.CurrentPort = value;
                NotifyOfPropertyChange(() => IOPort);
            }
        }

        public List<string> Ports
        {
            get
            {
                return m_ports;
            }
            set
            {
                // Compares references only; changing the contents of the same list raises no
                // notification.
                if (value != m_ports)
                {
                    m_ports = value;
                    // Notfy of property change
                    NotifyOfPropertyChange(() => Ports);
                }
            }
        }

        public BindableCollection<string> DiscoveredBluetoothPorts
        {
            get => _discoveredBluetoothPorts;
            set => Set(ref _discoveredBluetoothPorts, value);
        }

        string _selectedPort;
        public string SelectedPort
        {
            get => _selectedPort;
            set
            {
                if (value == _selectedPort)
                    return;
                _selectedPort = value;
                NotifyOfPropertyChange(() => SelectedPort);
                // CanSavePort depends on SelectedPort, so it must be refreshed here to enable or
                // disable SavePort.
                NotifyOfPropertyChange(() => CanSavePort);
            }
        }

        public bool CanSavePort
        {
            get => !string.IsNullOrWhiteSpace(_selectedPort);
        }

        /// <summary>
        /// Writes the application property and ComportPicker.CurrentPort; the SelectedComport
        /// preference is not updated here.
        /// </summary>
        public void SavePort()
        {
            Application.Current.Properties["IOPort"] = SelectedPort;
            NotifyOfPropertyChange(() => IOPort);
            ComportPicker.CurrentPort = SelectedPort;
        }

        public void Back()
        {
            m_navigationService.GoBackAsync();
        }

        /// <summary>
        /// Each early return needs the user to toggle again after fixing the condition; the Yes
        /// choice on the location prompt only opens the location message.
        /// </summary>
        public async void ToggleScanForPorts()
        {
            if (!_bluetoothService.LocationServiceCheck())
            {

                if (await _dialogService.ShowMessage(Resources.Message, Resources.YouMustEnableLocationServicesToUseConnectToMeter, Resources.No, Resources.Yes))
                {
                    _bluetoothService.ShowLocationServiceMessage();
                }

                return;
            }

            if (!(await _bluetoothService.PermissionCheck()))
            {
                await _dialogService.ShowMessage(Resources.Message, Resources.YouMustGivePermissionToUseBluetooth, Resources.OK);
                return;
            }

            if (!_bluetoothService.IsEnabeled)
            {
                // True means Yes, because the cancel caption is passed first.
                if (await _dialogService.ShowMessage(Resources.Message, Resources.DoYouWantToTurnOnBluetooth, Resources.No, Resources.Yes))
                {
                    _bluetoothService.EnableBluetooth();
                    await Task.Delay(400);
                }
                else
                {
                    return;
                }
            }

            if (_bluetoothService.IsScanning == true)
            {
                _bluetoothService.StopDiscovery();
            }
            else
            {
                // Starting from the known port names lets newly found devices append after them.
                DiscoveredBluetoothPorts.Clear();
                DiscoveredBluetoothPorts.AddRange(_serialPort.GetPortNames());

                _bluetoothService.StartDiscovery();
                StartShutOffTimer();
            }
            // IsScanning is read live from the service with no backing field, so the view learns
            // the new state only through this notification, sent 200 ms after the toggle.
            await Task.Delay(200);
            NotifyOfPropertyChange(() => IsScanning);
        }

        /// <summary>
        /// Fire-and-forget: 15 s after it starts it stops discovery whatever the current state and
        /// notifies IsScanning; the task is neither kept nor cancelled.
        /// </summary>
        private void StartShutOffTimer()
        {
            Task.Run(async () =>
            {
                await Task.Delay(15000);
                _bluetoothService.StopDiscovery();
                await Task.Delay(200);
                NotifyOfPropertyChange(() => IsScanning);
            });
        }

        /// <summary>
        /// Stops discovery before asking, then pairs only when the device is not already a known
        /// port; either way a successful choice becomes IOPort.
        /// </summary>
        public async void Bond()
        {
            if (IsScanning)
                _bluetoothService.StopDiscovery();

            if (await _dialogService.ShowMessage("Bluetooth", "Do you want to pair with: " + _selectedBond, Resources.No, Resources.Yes) == true)
            {
                if (!_serialPort.GetPortNames().ToList().Contains(_selectedBond))
                {
                    if (await _bluetoothService.BondAsync(_selectedBond))
                    {
                        IOPort = _selectedBond;
                    }
                    else
                    {
                        await _dialogService.ShowMessage("Bluetooth", "Could not pair with: " + _selectedBond, Resources.OK);
                    }
                }
                else
                {
                    IOPort = _selectedBond;
                }
            }
        }

        public bool IsScanning
        {
            get => _bluetoothService.IsScanning;
        }

        string _selectedBond;
        public string SelectedBond
        {
            // Always returns null; the choice is held only in _selectedBond.
            get => null;
            set
            {
                _selectedBond = value;
                // Reading IOPort here may clear a stale preference; choosing the current port
                // again does not start pairing, while choosing another runs Bond, which returns
                // before its dialogs finish.
                if (value != IOPort)
                {
                    if (CanBondPort)
                    {
                        Bond();
                    }
                }
                NotifyOfPropertyChange(() => SelectedBond);
            }
        }

        public bool CanBondPort
        {
            get => !string.IsNullOrWhiteSpace(_selectedBond);
        }

        /// <summary>
        /// Defaults to true when no preference is stored; the setter also updates the static
        /// ComportPicker.AutoFindPort.
        /// </summary>
        public bool UseAutomatikMode
        {
            get
            {
                return Preferences.Get("Comport_AutomaticSelection", true);

            }
            set
            {
                ComportPicker.AutoFindPort = value;
                Preferences.Set("Comport_AutomaticSelection", value);
                NotifyOfPropertyChange(() => UseAutomatikMode);
            }
        }
    }
}
