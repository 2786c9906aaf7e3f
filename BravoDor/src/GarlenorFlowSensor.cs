/*
 * One flow sensor read from a decrypted order document: string identifiers, the document's order
 * id, and a nested holder for its single password.
 */
namespace BravoDor
{
    public class GarlenorFlowSensor
    {
        public class EncPasswords
        {
            public string UFPW { get; set; }
        }

        public string OrderId { get; set; }
        public string FlowSensorType { get; set; }
        public string TypeNumber { get; set; }
        public string FlowSensorName { get; set; }
        public string SerialNumber { get; set; }
        public string VendorId { get; set; }
        public EncPasswords EncryptionPasswords { get; set; }
    }
}
