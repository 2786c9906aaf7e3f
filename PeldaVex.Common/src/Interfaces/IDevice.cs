using System.Collections.Generic;

namespace PeldaVex.Interfaces
{
    /// <summary>
    /// A meter model that can be picked by the meter type read from the meter.
    /// </summary>
    public interface IDevice
    {
        List<ushort> SupportedMeterTypes { get; }
        void SetMeterType(ushort meterType);
        void SetFirmWare(byte version1, byte version2);
    }
}
