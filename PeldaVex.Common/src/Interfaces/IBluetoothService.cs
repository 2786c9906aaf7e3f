using System;
using System.Threading.Tasks;

namespace PeldaVex.Interfaces
{
    /// <summary>
    /// Bluetooth discovery and pairing of the optical eye, with the location and permission
    /// checks discovery needs.
    /// </summary>
    public interface IBluetoothService
    {
        event Action<string> PortFound;
        bool IsEnabeled { get; }
        bool IsScanning { get; }
        void StartDiscovery();
        void StopDiscovery();
        void EnableBluetooth();
        bool LocationServiceCheck();
        void ShowLocationServiceMessage();
        Task<bool> PermissionCheck();
        Task<bool> BondAsync(string name);
    }
}
