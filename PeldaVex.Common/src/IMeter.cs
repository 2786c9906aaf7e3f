/*
 * Describes a meter device with display names, icon, firmware version and type, plus CRC and
 * software revision queries that each return a success flag and a text.
 */
using PeldaVex.Interfaces;

namespace PeldaVex.Common
{
    public interface IMeter : IDevice
    {
        string MeterName { get;}
        string MeterShortName { get;}
        (bool success, string result) GetCrc();
        (bool success, string result) GetSoftwareRevision();
        string Icon { get;}
        uint FirmwareVersion { get; }
        ushort MeterType { get; }
    }
}
