namespace PeldaVex.LogView
{
    /// <summary>
    /// Meter types (main type &lt;&lt; 8 | sub type, as GetType answers) of the meters whose classes list
    /// them by name.
    /// </summary>
    public static class MeterIds
    {
        public const ushort MC6xx = 0x0001;
        public const ushort MC601plus = 0x0006;
        public const ushort MC601_Module_MV103_A1xx = 0x0007;
        public const ushort MC601_Module_MV103_A2xx = 0x0008;
        public const ushort MC601_MV106_A2xx = 0x0028;
        public const ushort MC601_Module_MV103_A3xx = 0x0032;
        public const ushort MC601_MV106_A3xx = 0x003C;
        public const ushort MC601_MV106_DeviceType_J = 0x0046;
        public const ushort MC601_MV106_DeviceType_K = 0x0050;
        public const ushort MC601_MV106_DeviceType_L = 0x005A;

        public const ushort HME_1200_A = 0x1321;
        public const ushort HME_1200_B = 0x1322;
        public const ushort HME_1200_C = 0x1323;
        public const ushort HME_1200_D = 0x1324;
        public const ushort HME_3200_A = 0x1325;
        public const ushort HME_3200_B = 0x1326;
        public const ushort HME_3200_C = 0x1327;
        public const ushort HME_3200_D = 0x1328;

        public const ushort MC403 = 0x1A01;
        public const ushort MC403_MT381_DeviceType_A = 0x1A02;
        public const ushort MC403_MT381_DeviceType_C = 0x1A03;
        public const ushort MC403_Module_MT181_A1xx = 0x1A04;
        public const ushort MC403_MT381_MT181_A2xx = 0x1A05;

        public const ushort MC303 = 0x1F01;
        public const ushort MC303_CT081_DeviceType_A = 0x1F02;
        public const ushort MC303_CT081_DeviceType_B = 0x1F03;
        public const ushort MC303_Module_CT003_A1xx = 0x1F04;
        public const ushort MC303_Module_CT003_A2xx = 0x1F05;
    }

    /// <summary>
    /// Meter types of the MC21 / flowIQ / KWM family.
    /// </summary>
    public enum MeterFwType : ushort
    {
        MC21C = 0x1201,
        MC21H = 0x1202,
        FlowIQ2101C = 0x1205,
        FlowIQ2101H = 0x1206,
        FlowIQ2102C = 0x1207,
        FlowIQ2102H = 0x1208,
        FlowIQ2103C = 0x1209,
        FlowIQ2103H = 0x120A,
        FlowIQ2100C = 0x2001,
        FlowIQ2100H = 0x2002,
        FlowIQWiredMBusC = 0x2201,
        FlowIQWiredMBusH = 0x2202,
        MC21ColdSigfox = 0x2401,
        MC21HotSigfox = 0x2402,
        FlowIQWiredMBusKWM = 0x2603,
        FlowIQ2101WiredMBusWireless = 0x2604,
        MC21ColdLinkIQ = 0x2901,
        MC21HotLinkIQ = 0x2902,
    }

    /// <summary>
    /// Settings ids of the KWM logger tabs. They follow the literal ids 1 to 115 of the other
    /// meters, since each id keys its own stored register selection.
    /// </summary>
    public enum EnumMeterStatus
    {
        Tab7 = 116,
        Tab8,
        Tab9,
        Tab10,
        Tab11,
        Tab12,
        Tab13,
        Tab14,
        Tab15,
        Tab16,
        Tab17,
        Tab18,
        Tab19,
        Tab20,
    }
}
