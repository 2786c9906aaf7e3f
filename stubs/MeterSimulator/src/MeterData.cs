// Stand-in for the meter's own data: the content of a meter data file (JSON) that the simulated meter answers from.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace MeterSimulator
{
    /// <summary>
    /// A meter data file. Later commands add their data (EEPROM, flash, loggers, keys) as further
    /// properties here and in the file.
    /// </summary>
    public partial class MeterData
    {
        public string Name { get; set; }

        /// <summary>
        /// Main and sub type, sent big-endian as the first two GetType bytes (0x1B01 = MC603).
        /// </summary>
        public ushort MeterType { get; set; }

        /// <summary>
        /// Firmware revision bytes that follow the type in the GetType reply.
        /// </summary>
        public List<byte> Firmware { get; set; } = new List<byte>();

        /// <summary>
        /// Serial number: register 1001 (unless the file lists that register).
        /// </summary>
        public uint SerialNo { get; set; }

        public byte Address { get; set; } = 0x3F;
        public ushort ExtendedAddress { get; set; }

        public List<RegisterData> Registers { get; set; } = new List<RegisterData>();

        public static MeterData Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
            return JsonSerializer.Deserialize<MeterData>(File.ReadAllText(path), options);
        }
    }

    /// <summary>
    /// A register as the file gives it: the value in its unit, with Decimals places, sent in
    /// Length bytes.
    /// </summary>
    public class RegisterData
    {
        public ushort Id { get; set; }
        public string Name { get; set; }
        public byte Unit { get; set; }
        public byte Length { get; set; } = 4;
        public byte Decimals { get; set; }
        public decimal Value { get; set; }
    }
}
