/*
 * Holds a meter's identifying values as settable strings, plus a nested object that groups eight
 * key strings; there is no logic, so every property starts null until set.
 */
namespace BravoDor
{
    public class GarlenorMeter
    {
        public string OrderId { get; set; }

        public string MeterNumber { get; set; }

        public string SerialNumber { get; set; }

        public string MeterName { get; set; }

        public string ConsumptionType { get; set; }

        public string ConfigNumber { get; set; }

        public string ProgramNumber { get; set; }

        public string TypeNumber { get; set; }

        public string VendorId { get; set; }

        /// <summary>
        /// Stays null until assigned, so code reading a key through it must check it first.
        /// </summary>
        public EncKeys EncryptionKeys { get; set; }

        /// <summary>
        /// Outside this class, the nested type is named GarlenorMeter.EncKeys.
        /// </summary>
        public class EncKeys
        {
            public string PrivateKey1 { get; set; }
            public string PrivateKey2 { get; set; }
            public string PrivateKey3 { get; set; }
            public string DataEncryptionKey { get; set; }
            public string GeneralPurposeKey1 { get; set; }
            public string GeneralPurposeKey2 { get; set; }
            public string GeneralPurposeKey3 { get; set; }
            public string GeneralPurposeKey4 { get; set; }
        }
    }
}
