namespace Keystone.Meters
{
    /// <summary>
    /// Register ids read from a plug-in module rather than from the meter itself. They reuse meter
    /// ids (1030, 346, 1001) with module-side widths.
    /// </summary>
    public enum MCxx3ModuleRegisters
    {
        RID_ConfigNo = 393,      // uint32 | 0x01
        RID_InternalNo = 1030,      // uint24 | 0x02
        RID_SWRevision = 346,       // uint8 | 0x03
        /// <summary>
        /// uint4 is narrower than a byte, so decoding must mask it out of a larger field.
        /// </summary>
        RID_SerialNo = 1001,      // uint4 | 0x04
        RID_NeuronID = 1012,      // uint48 | 0x05
    }
}
