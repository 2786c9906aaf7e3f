// Stand-in for the Android head's BluetoothService (003): the phone's Bluetooth, with the devices the PELDAVEX_BT_DEVICES setting names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldaVex.Interfaces;

namespace PeldaVex.Host
{
    /// <summary>
    /// Bluetooth is on and location and permission are granted. Discovery finds each device the
    /// setting names (comma-separated); a device found can be paired.
    /// </summary>
    public class BluetoothService : IBluetoothService
    {
        public const string DevicesSetting = "PELDAVEX_BT_DEVICES";

        private readonly List<string> devices;

        public BluetoothService()
        {
            devices = (Environment.GetEnvironmentVariable(DevicesSetting) ?? "")
                .Split(',').Select(name => name.Trim()).Where(name => name != "").ToList();
        }

        public event Action<string> PortFound;

        public bool IsEnabeled => true;

        public bool IsScanning { get; private set; }

        public void StartDiscovery()
        {
            IsScanning = true;
            foreach (var device in devices)
                PortFound?.Invoke(device);
        }

        public Task<bool> StartDiscoveryAsync()
        {
            StartDiscovery();
            return Task.FromResult(true);
        }

        public void StopDiscovery() => IsScanning = false;

        public Task<bool> StopDiscoveryhAsync()
        {
            StopDiscovery();
            return Task.FromResult(true);
        }

        public void EnableBluetooth()
        {
        }

        public Task<bool> EnableBluetoothAsync() => Task.FromResult(true);

        public bool LocationServiceCheck() => true;

        public void ShowLocationServiceMessage() => Console.WriteLine("Location settings opened");

        public Task<bool> PermissionCheck() => Task.FromResult(true);

        public void Bond(string name) => BondAsync(name);

        /// <summary>False when no device of that name is in range.</summary>
        public Task<bool> BondAsync(string name) => Task.FromResult(devices.Contains(name));
    }
}
