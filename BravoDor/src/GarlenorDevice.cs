/*
 * One device read from a decrypted order document: string identifiers, the document's order id,
 * and its encryption keys.
 */
namespace BravoDor
{
    public class GarlenorDevice
    {
        public string OrderId { get; set; }
        public string DeviceType { get; set; }
        public string TypeNumber { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string VendorId { get; set; }
        public GarlenorMeter.EncKeys EncryptionKeys { get; set; }
    }
}
