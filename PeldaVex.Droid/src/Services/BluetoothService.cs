/*
 * Android implementation of IBluetoothService that forwards Bluetooth work to a
 * BluetoothSerialPort and adds location checks. Discovery, enabling and bonding calls pass
 * straight through to the port, and its NewPortFound event is re-raised as PortFound. Location
 * state, the location settings screen and the location permission use the current activity from
 * ActivityLifecycleContextListener, so those calls need a live activity.
 */
using Android.Content;
using Android.Locations;
using Keystone.Ports.Android;
using PeldaVex.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PeldaVex.Droid.Services
{
    class BluetoothService : IBluetoothService
    {
        private ActivityLifecycleContextListener _context;
        private BluetoothSerialPort _serialPort;

        public BluetoothService(ActivityLifecycleContextListener context, BluetoothSerialPort serialPort)
        {
            _context = context;
            _serialPort = serialPort;
            // Subscribed once in the constructor; each port name the serial port reports is
            // re-raised, and it is dropped when nothing is subscribed to PortFound.
            _serialPort.NewPortFound += s => PortFound?.Invoke(s);
        }

        public event Action<string> PortFound;

        public bool IsEnabeled => _serialPort.IsBluetoothEnabeled;

        public bool IsScanning => _serialPort.IsScanning;

        public void StartDiscovery()
        {
            _serialPort.StartDiscovery();
        }

        public Task<bool> StartDiscoveryAsync()
        {
            return _serialPort.StartDiscoveryAsync();
        }

        public void StopDiscovery()
        {
            _serialPort.CancelDiscovery();
        }

        /// <summary>
        /// Cancels discovery through the async cancel on the serial port and returns its result.
        /// </summary>
        public Task<bool> StopDiscoveryhAsync()
        {
            return _serialPort.CancelDiscoveryAsync();
        }

        public void EnableBluetooth()
        {
            _serialPort.EnableBluetooth();
        }

        public Task<bool> EnableBluetoothAsync()
        {
            return _serialPort.EnableBluetoothAsync();
        }

        public bool LocationServiceCheck()
        {
            // Uses Activity, not Context, so a null activity makes this call throw; a missing
            // LocationManager yields false.
            var locationManager = _context.Activity.GetSystemService(Context.LocationService) as LocationManager;
            return locationManager?.IsLocationEnabled ?? false;
        }

        public void ShowLocationServiceMessage()
        {
            var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            // Opens the system location settings screen from the current activity, which must not
            // be null.
            _context.Activity.StartActivity(intent);
        }

        public async Task<bool> PermissionCheck()
        {
            // Permission checks and requests are run on the main thread; when already there they
            // run directly.
            if (MainThread.IsMainThread)
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status == PermissionStatus.Granted)
                {
                    return true;
                }

                // Only requested when the check did not return Granted; any status other than
                // Granted after the request gives false.
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                return status == PermissionStatus.Granted;
            }

            // From a background thread the same check-then-request sequence is marshalled to the
            // main thread and its result awaited.
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var current = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (current == PermissionStatus.Granted)
                {
                    return true;
                }

                current = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                return current == PermissionStatus.Granted;
            });
        }

        public void Bond(string name)
        {
            _serialPort.Bond(name);
        }

        public Task<bool> BondAsync(string name)
        {
            return _serialPort.BondAsync(name);
        }
    }
}
