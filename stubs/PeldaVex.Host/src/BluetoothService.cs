// Stand-in for the Android head's BluetoothService (PeldaVex.Droid) and Bluetooth port (Keystone.Ports.Android's BluetoothSerialPort): the phone's Bluetooth, with the devices the PELDAVEX_BT_DEVICES setting names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Keystone.Ports;
using MeterSimulator;
using PeldaVex.Interfaces;

namespace PeldaVex.Host
{
    /// <summary>
    /// Bluetooth is on and location and permission are granted. Discovery finds each device the
    /// setting names (comma-separated) whose name holds one of the names PeldaVex.Droid gives the Bluetooth
    /// port; a device in range can be paired. Each start is a phone with nothing paired.
    /// </summary>
    public class BluetoothService : IBluetoothService
    {
        public const string DevicesSetting = "PELDAVEX_BT_DEVICES";

        /// <summary>The name filter PeldaVex.Droid gives the Bluetooth port: the optical eyes' names.</summary>
        public static readonly List<string> NameFilter = new List<string> { "K01", "Tes" };

        /// <summary>The phone's adapter, shared with the Bluetooth port: devices in range and devices paired.</summary>
        internal static List<string> InRange = new List<string>();
        internal static List<string> Bonded = new List<string>();

        public BluetoothService()
        {
            InRange = (Environment.GetEnvironmentVariable(DevicesSetting) ?? "")
                .Split(',').Select(name => name.Trim()).Where(name => name != "").ToList();
            Bonded = new List<string>();
        }

        internal static bool IsEye(string name) => NameFilter.Any(name.Contains);

        public event Action<string> PortFound;

        public bool IsEnabeled => true;

        public bool IsScanning { get; private set; }

        public void StartDiscovery()
        {
            IsScanning = true;
            foreach (var device in InRange.Where(IsEye))
                PortFound?.Invoke(device);
        }

        public void StopDiscovery() => IsScanning = false;

        public void EnableBluetooth()
        {
        }

        public bool LocationServiceCheck() => true;

        public void ShowLocationServiceMessage() => Console.WriteLine("Location settings opened");

        public Task<bool> PermissionCheck() => Task.FromResult(true);

        /// <summary>True when paired already or now; false when no device of that name is in range.</summary>
        public Task<bool> BondAsync(string name)
        {
            if (!Bonded.Contains(name) && InRange.Contains(name))
                Bonded.Add(name);
            return Task.FromResult(Bonded.Contains(name));
        }
    }

    /// <summary>
    /// The Bluetooth optical eye port: its port names are the paired eyes, a search finds the eyes
    /// in range, and each eye sits in front of the simulated meter.
    /// </summary>
    public class BluetoothSerialPort : SimulatedMeterPort, INativeSerial
    {
        public new string[] GetPortNames() => BluetoothService.Bonded.Where(BluetoothService.IsEye).ToArray();

        public new Task<string[]> GetPortNamesAsync() => Task.FromResult(BluetoothService.InRange.Where(BluetoothService.IsEye).ToArray());

        /// <summary>The eye searched for when in range, else the first eye in range; null when none is.</summary>
        public new Task<string> FindCandidatePortAsync(int delay, string portToFind) =>
            Task.FromResult(BluetoothService.InRange.Contains(portToFind) ? portToFind : BluetoothService.InRange.FirstOrDefault(BluetoothService.IsEye));
    }
}
