/*
 * Maps 16-bit product type codes to names. Many members are written as a base member plus an
 * offset, so a family of products sits in a run of nearby codes, and changing a base moves every
 * member built on it. A member with no initializer takes the previous value plus one.
 * UnknownRouter is 0 and UnknownMeter is 0xFFFF, the two ends of the ushort range.
 */
namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// The underlying type is ushort, so every initializer must fit 0 to 0xFFFF or the enum does
    /// not compile. A code read from a device converts to this type even when no member has that
    /// value, and Enum.IsDefined tells the two cases apart.
    /// </summary>
    public enum ProductType : ushort
    {
        UnknownRouter = 0,
        Mc601Pt500 = 0x1,
        /// <summary>
        /// Mc601Pt500 is 1, so this run gives 4, 5, 6, 7 and 8; 2 and 3 have no member.
        /// </summary>
        Mc601Pt100 = Mc601Pt500 + 3,
        Mc601Pt500FourWire = Mc601Pt500 + 4,
        Mc601PlusPt500InternalUse = Mc601Pt500 + 5,
        Mc601PlusPt100InternalUse = Mc601Pt500 + 6,
        Mc601PlusPt500FourWireInternalUse = Mc601Pt500 + 7,
        Mc601PlusHeat = 0x28,
        /// <summary>
        /// Steps of 0x0A from 0x28 give Cool 0x32, HeatCool 0x3C, VolumeHot 0x46, VolumeCold 0x50
        /// and HeatMultistring 0x5A.
        /// </summary>
        Mc601PlusCool = Mc601PlusHeat + 0x0A,
        Mc601PlusHeatCool = Mc601PlusHeat + 0x14,
        Mc601PlusVolumeHot = Mc601PlusHeat + 0x1e,
        Mc601PlusVolumeCold = Mc601PlusHeat + 0x28,
        Mc601PlusHeatMultistring = Mc601PlusHeat + 0x32,
        McCompact = 0x100,
        Mc401 = 0x141,
        Uf65TwoTransducer = 0x400,
        Uf65FourTransducer = 0x500,
        Uf65Amplifier = 0x600,
        Uf4 = 0x800,
        /// <summary>
        /// Uf4 is 0x800, so this member is 0x801 and Uf4FourTransducer below is 0x820.
        /// </summary>
        Uf4HeatPressed = Uf4 + 1,
        Mc402Asic = 0x810,
        Mc403Asic = Mc402Asic + 1,
        Uf4FourTransducer = Uf4 + 32,
        Mc21Asic = 0x830,
        /// <summary>
        /// This run goes from 0x830 up to 0x834 for FlowIqUsAmiWith31Cup.
        /// </summary>
        Mc21AsicSellalix = Mc21Asic + 1,
        FlowIq2200Asic = Mc21Asic + 2,
        Mc21AsicWithValvedata = Mc21Asic + 3,
        FlowIqUsAmiWith31Cup = Mc21Asic + 4,
        Mc601TopmoduleTestSw = 0x900,
        /// <summary>
        /// Offsets 1 to 10 from 0x900 give 0x901 to 0x90A. PulseOut at +12 is 0x90C, so 0x90B has
        /// no member.
        /// </summary>
        Mc601VerificationBottom = Mc601TopmoduleTestSw + 1,
        Mc601TopModuleRtcDeltaenergyHourlogger = Mc601TopmoduleTestSw + 2,
        Mc601TopModuleRtcPq = Mc601TopmoduleTestSw + 3,
        Mc601TopModuleRtcPulseOut = Mc601TopmoduleTestSw + 4,
        Mc601TopModuleRtcDataoutput = Mc601TopmoduleTestSw + 5,
        Mc601TopModuleRtc66cCompatability = Mc601TopmoduleTestSw + 6,
        Mc601TopModuleRtcMBus = Mc601TopmoduleTestSw + 7,
        Mc601TopModuleRtcHourdatalogger = Mc601TopmoduleTestSw + 8,
        Mc601TopModuleRtcDeltavolumeHourlogger = Mc601TopmoduleTestSw + 9,
        Mc601TopModuleRtcPulseOutKmplogger = Mc601TopmoduleTestSw + 10,
        PulseOut = Mc601TopmoduleTestSw + 12,
        /// <summary>
        /// 0x900 + 48 = 0x930. Every RF module family below is an offset from this member, so
        /// changing it moves them all.
        /// </summary>
        Mc801Fpu = Mc601TopmoduleTestSw + 48,  // 0930
        /// <summary>
        /// 0x930 + 336 (0x150) = 0xA80, and Net1 to Net6 follow as 0xA81 to 0xA86.
        /// </summary>
        Mc402RfmoduleNet0Lowcost = Mc801Fpu + 336, // 0A80
        Mc402RfmoduleNet1Lowcost = Mc402RfmoduleNet0Lowcost + 0x1,
        Mc402RfmoduleNet2Lowcost = Mc402RfmoduleNet0Lowcost + 0x2,
        Mc402RfmoduleNet3Lowcost = Mc402RfmoduleNet0Lowcost + 0x3,
        Mc402RfmoduleNet4Lowcost = Mc402RfmoduleNet0Lowcost + 0x4,
        Mc402RfmoduleNet5Lowcost = Mc402RfmoduleNet0Lowcost + 0x5,
        Mc402RfmoduleNet6Lowcost = Mc402RfmoduleNet0Lowcost + 0x6,
        /// <summary>
        /// Pulsein adds 0x10 to the Lowcost base, giving 0xA90 to 0xA96, and Pulseout adds 0x20,
        /// giving 0xAA0 to 0xAA6. The Net number is the low nibble in each run.
        /// </summary>
        Mc402RfmoduleNet0Pulsein = Mc402RfmoduleNet0Lowcost + 0x10, // 0A90
        Mc402RfmoduleNet1Pulsein = Mc402RfmoduleNet0Pulsein + 0x1,
        Mc402RfmoduleNet2Pulsein = Mc402RfmoduleNet0Pulsein + 0x2,
        Mc402RfmoduleNet3Pulsein = Mc402RfmoduleNet0Pulsein + 0x3,
        Mc402RfmoduleNet4Pulsein = Mc402RfmoduleNet0Pulsein + 0x4,
        Mc402RfmoduleNet5Pulsein = Mc402RfmoduleNet0Pulsein + 0x5,
        Mc402RfmoduleNet6Pulsein = Mc402RfmoduleNet0Pulsein + 0x6,
        Mc402RfModuleNet0Pulseout = Mc402RfmoduleNet0Lowcost + 0x20, // 0AA0
        Mc402RfModuleNet1Pulseout = Mc402RfModuleNet0Pulseout + 0x1,
        Mc402RfModuleNet2Pulseout = Mc402RfModuleNet0Pulseout + 0x2,
        Mc402RfModuleNet3Pulseout = Mc402RfModuleNet0Pulseout + 0x3,
        Mc402RfModuleNet4Pulseout = Mc402RfModuleNet0Pulseout + 0x4,
        Mc402RfModuleNet5Pulseout = Mc402RfModuleNet0Pulseout + 0x5,
        Mc402RfModuleNet6Pulseout = Mc402RfModuleNet0Pulseout + 0x6,
        /// <summary>
        /// 0x930 + 384 (0x180) = 0xAB0. Net1 to Net6 have no initializer and so become 0xAB1 to
        /// 0xAB6.
        /// </summary>
        Mc601Rfmodule434MhzNet0  = Mc801Fpu + 384, // 0AB0
        Mc601Rfmodule434MhzNet1,
        Mc601Rfmodule434MhzNet2,
        Mc601Rfmodule434MhzNet3,
        Mc601Rfmodule434MhzNet4,
        Mc601Rfmodule434MhzNet5,
        Mc601Rfmodule434MhzNet6,

        /// <summary>
        /// 0x930 + 400 (0x190) = 0xAC0, with Net1 to Net6 at 0xAC1 to 0xAC6.
        /// </summary>
        Mc601Rfmodule444MhzNet0 = Mc801Fpu + 400, // 0AC0
        Mc601Rfmodule444MhzNet1,
        Mc601Rfmodule444MhzNet2,
        Mc601Rfmodule444MhzNet3,
        Mc601Rfmodule444MhzNet4,
        Mc601Rfmodule444MhzNet5,
        Mc601Rfmodule444MhzNet6,

        /// <summary>
        /// 0x930 + 416 (0x1A0) = 0xAD0, and the router member after it is 0xAD1.
        /// </summary>
        MCxx3Rfmodule434Mhz3LayerEndpoint = Mc801Fpu + 416, // 0AD0
        MCxx3Rfmodule434MhzRouter,

        /// <summary>
        /// Mc801Pt500 is 0x1001 and Mc801Pt100 is 0x1002.
        /// </summary>
        Mc801Pt500 = 0x1001,
        Mc801Pt100 = Mc801Pt500 + 1,
        /// <summary>
        /// 0x1002 + 255 = 0x1101. The five members after it have no initializer and take 0x1102 to
        /// 0x1106.
        /// </summary>
        Mc402Heat = Mc801Pt100 + 255,
        Mc402HeatCool,
        Mc402Cool,
        Mc402VolumeCold,
        Mc402VolumeHeat,
        Mc42ColdWater,
        /// <summary>
        /// This literal value lies above the implicit run that ends at 0x1106.
        /// </summary>
        McInternalUse = 0x1163,
        Mc21HotWater = 0x1201,
        Mc21ColdWater = Mc21HotWater + 1,
        /// <summary>
        /// Offsets 0 to 11 from 0x1201 put this run at 0x1201 to 0x120C.
        /// </summary>
        FlowIq3100ColdWater = Mc21HotWater + 2,
        FlowIq3100HotWater = Mc21HotWater + 3,
        FlowIq2101ColdWaterIndia = Mc21HotWater + 4,
        FlowIq2101HotWaterIndia = Mc21HotWater + 5,
        FlowIq2102ColdWaterAustralia = Mc21HotWater + 6,
        FlowIq2102HotWaterAustralia = Mc21HotWater + 7,
        FlowIq2103ColdWaterBrasil = Mc21HotWater + 8,
        FlowIq2103HotWaterBrasil = Mc21HotWater + 9,
        FlowIq3100NineDigitColdWater = Mc21HotWater + 10,
        FlowIq3100NineDigitHotWater = Mc21HotWater + 11,
        Mc302Asic = 0x1234,
        /// <summary>
        /// The plain members at offsets 0 to 7 from here fill 0x1311 to 0x1318.
        /// </summary>
        Mc602Heat = 0x1311,
        Mc602HeatCool = Mc602Heat + 1,
        Mc602Cool = Mc602Heat + 2,
        Mc602VolumeCold = Mc602Heat + 3,
        Mc602VolumeHot = Mc602Heat + 4,

        Mc602Multistring = Mc602Heat + 5,
        Mc62ColdWater = Mc602Heat + 6,
        Mc62HotWater = Mc602Heat + 7,
        /// <summary>
        /// 0x1311 + 0x10 = 0x1321. The decimal offsets 19 to 23 below equal 0x13 to 0x17, so this
        /// family runs from 0x1321 to 0x1328 with no gap.
        /// </summary>
        SvmS6Heat = Mc602Heat + 0x10,
        SvmS6HeatCool = Mc602Heat + 0x11,
        SvmS6Cool = Mc602Heat + 0x12,
        SvmS6VolumeCold = Mc602Heat + 19,
        SvmS6VolumeHot = Mc602Heat + 20,
        SvmS6Multistring = Mc602Heat + 21,
        SvmS6VolumeColdWater = Mc602Heat + 22,
        SvmS6VolumeHotWater = Mc602Heat + 23,
        /// <summary>
        /// This family runs from 0x1331 to 0x1338.
        /// </summary>
        Mc6L2Heat = Mc602Heat + 0x20,
        Mc6L2HeatCool = Mc602Heat + 0x21,
        Mc6L2Cool = Mc602Heat + 0x22,
        Mc6L2VolumeColdWater = Mc602Heat + 0x23,
        Mc6L2VolumeHotWater = Mc602Heat + 0x24,
        Mc6L2Multistring = Mc602Heat + 0x25,
        Mc62ColdWaterLightVersion = Mc602Heat + 0x26,
        Mc62HotWaterLightVersion  = Mc602Heat + 0x27,

        Mc601Via6705Pt500 = 0x1501,
        /// <summary>
        /// 0x1501 + 3 = 0x1504, and the FourWire member is 0x1505.
        /// </summary>
        Mc601Via6705Pt100 = Mc601Via6705Pt500 + 3,
        Mc601Via6705Pt500FourWire = Mc601Via6705Pt500 + 4,
        Mc601V2Via6705Heat = 0x1540,
        /// <summary>
        /// The literal 0x1550 equals Heat + 0x10. The members after it step by 0x10 from Heat:
        /// HeatCool 0x1560, VolumeHotWater 0x1570, ColdWater 0x1580 and Multistring 0x1590.
        /// </summary>
        Mc601V2Via6705Cool = 0x1550,
        Mc601V2Via6705HeatCool = Mc601V2Via6705Heat + 0x20,
        Mc601V2Via6705VolumeHotWater = Mc601V2Via6705Heat + 0x30,
        Mc601V2Via6705ColdWater = Mc601V2Via6705Heat + 0x40,
        Mc601V2Via6705Multistring = Mc601V2Via6705Heat + 0x50,
        KmpLogger = 0x160A,
        /// <summary>
        /// The runs at 0x1701, 0x2001 and 0x2201 use the same offsets 0 to 3, so matching members
        /// differ only in the high byte.
        /// </summary>
        FlowIq2100ColdWater = 0x1701,
        FlowIq2100HotWater = FlowIq2100ColdWater + 1,
        FlowIq3101ColdWater = FlowIq2100ColdWater + 2,
        FlowIq3101HotWater = FlowIq2100ColdWater + 3,
        /// <summary>
        /// Mc302Heat is 0x1801, and the next two members are 0x1802 and 0x1803.
        /// </summary>
        Mc302Heat = 0x1801,
        Mc302HeatCool = Mc302Heat + 1,
        Mc302Cool = Mc302Heat + 2,
        /// <summary>
        /// 0x1801 + 256 = 0x1901. The Zenvoria variants differ from the plain Mc302 ones only in
        /// the high byte.
        /// </summary>
        Mc302ZenvoriaHeat = Mc302Heat + 256,
        Mc302ZenvoriaHeatCool = Mc302Heat + 257,
        Mc302ZenvoriaCool = Mc302Heat + 258,
        /// <summary>
        /// The 0x1A01, 0x1B01 and 0x1C01 families share the offsets 0 to 4, so matching members
        /// differ only in the high byte.
        /// </summary>
        Mc403Heat = 0x1A01,
        Mc403HeatCool = Mc403Heat + 1,
        Mc403Cool = Mc403Heat + 2,
        Mc403VolumeColdWater = Mc403Heat + 3,
        Mc403VolumeHotWater = Mc403Heat + 4,
        Mc603Heat = 0x1B01,
        Mc603HeatCool = Mc603Heat + 1,
        Mc603Cool = Mc603Heat + 2,
        Mc603VolumeColdWater = Mc603Heat + 3,
        Mc603VolumeHotWater = Mc603Heat + 4,
        Mc803Heat = 0x1C01,
        Mc803HeatCool = Mc803Heat + 1,
        Mc803Cool = Mc803Heat + 2,
        Mc803VolumeColdWater = Mc803Heat + 3,
        Mc803VolumeHotWater = Mc803Heat + 4,
        FlowIq2100EncodedOutputColdWater = 0x2001,
        FlowIq2100EncodedOutputHotWater = FlowIq2100EncodedOutputColdWater + 0x0001,
        FlowIq3101EncodedOutputColdWater = FlowIq2100EncodedOutputColdWater + 0x0002,
        FlowIq3101EncodedOutputHotWater = FlowIq2100EncodedOutputColdWater + 0x0003,
        /// <summary>
        /// This family runs from 0x2111 to 0x2113.
        /// </summary>
        Mc6M2Heat = 0x2111,
        Mc6M2HeatCool = Mc6M2Heat + 1,
        Mc6M2Cool = Mc6M2Heat + 2,
        FlowIq2100MbusColdWater = 0x2201,
        FlowIq2100MbusHotWater = FlowIq2100MbusColdWater + 0x0001,
        FlowIq3100MbusColdWater = FlowIq2100MbusColdWater + 0x0002,
        FlowIq3100MbusHotWater = FlowIq2100MbusColdWater + 0x0003,
        PressureMeter = 0x2301,
        Valve = 0x2302,
        /// <summary>
        /// 0x1201 + 0x1200 = 0x2401. These four members take 0x2401 to 0x2404 and keep the low
        /// bytes of the run at Mc21HotWater.
        /// </summary>
        Mc21SigfoxColdWater = Mc21HotWater + 0x1200,
        Mc21SigfoxHotWater = Mc21HotWater + 1 + 0x1200,
        FlowIq3100SigfoxColdWater = Mc21HotWater + 2 + 0x1200,
        FlowIq3100SigfoxHotWater = Mc21HotWater + 3 + 0x1200,
        FlowIq2250ColdWater = 0x2501,
        FlowIq2250HotWater = 0x2502,
        FlowIq3250ColdWater = 0x2503,
        FlowIq3250HotWater = 0x2504,

        FlowIqMkIIBasicAcellColdWater = 0x2601,
        FlowIqMkIIBasicAcellHotWater = 0x2602,

        /// <summary>
        /// The members written with offsets and those written as literals (0x7005 to 0x7007, 0x7009
        /// to 0x700B) form one unbroken run from 0x7000 to 0x7029.
        /// </summary>
        Mc401MbusModule = 0x7000,
        Mc601MbusModule = Mc401MbusModule + 0x0001,
        Mc601MbusModuleWithScheduler = Mc401MbusModule + 0x0002,
        Mc402MbusModulePulseOut = Mc401MbusModule + 0x0003,
        Mc402MbusModulePulseIn = Mc401MbusModule + 0x0004,
        Mc402WirelessMbusC1Module = 0x7005,
        Mc402WirelessMbusT1Module = 0x7006,
        Mc601WirelessMbusC1Module = 0x7007,
        Mc601PlusMbusModule = Mc401MbusModule + 0x0008,
        Mc401WirelessMbusT1Module = 0x7009,
        Mc60xMbusModuleMcIII = 0x700a,
        Mc66CdeMbusModule = 0x700b,
        Mc601WirelessMbusC1ModuleNormalRegUnencrypted = Mc401MbusModule + 0x000C,
        Mc601WirelessMbusC1ModuleNormalRegEncrypted = Mc401MbusModule + 0x000D,
        Mc601WirelessMbusC1ModuleAltRegUnencrypted = Mc401MbusModule + 0x000E,
        Mc402WirelessMbusC1ModuleNormalRegUnencrypted = Mc401MbusModule + 0x000f,
        Mc402WirelessMbusC1ModuleNormalRegEncrypted = Mc401MbusModule + 0x0010,
        Mc402WirelessMbusC1ModuleAltRegUnencrypted = Mc401MbusModule + 0x0011,
        Mc602WirelessMbusC1ModuleNormalReg = Mc401MbusModule + 0x0012,
        Mc602WirelessMbusC1ModuleAltReg = Mc401MbusModule + 0x0013,
        Mc402MbusModuleMcIIIPulseOut = Mc401MbusModule + 0x0014,
        Mc402ZenvoriaRfmodule = Mc401MbusModule + 0x0015, // 7015
        Mc602WirelessMbusC1ModuleLongRange = Mc401MbusModule + 0x0016, // 7016
        Mc601WirelessMbusT1ModuleOms = Mc401MbusModule + 0x0017, // 7017
        Mc601EWirelessMbusC1Module = Mc401MbusModule + 0x0018, // 7018
        Mc602WirelessMbusT1ModuleOms12s = Mc401MbusModule + 0x0019, // 7019
        MCxx3MbusModulePulseIn = Mc401MbusModule + 0x001a, // 701a
        MCxx3MbusModulePulseOut = Mc401MbusModule + 0x001b, // 701b
        MCxx3WirelessMbusModulePulseIn = Mc401MbusModule + 0x001c, // 701c
        MCxx3SimpleModulePulseIn = Mc401MbusModule + 0x001d, // 701d
        MCxx3SimpleModulePulseOut = Mc401MbusModule + 0x001e, // 701e
        MCxx3EmptyModuleSlot = Mc401MbusModule + 0x001f, // 701f
        MCxx3ModbusRtuPulseIn = Mc401MbusModule + 0x0020, // 7020
        MCxx3BacModulePulseIn = Mc401MbusModule + 0x0021, // 7021
        MCxx3LonModulePulseIn = Mc401MbusModule + 0x0022, // 7022
        Mc601EWirelessMbusC1ModulePdo = Mc401MbusModule + 0x0023, // 7023
        MCxx3AnalogOutputModule = Mc401MbusModule + 0x0024, // 7024
        MCxx3MbusModuleThermalDisconnect = Mc401MbusModule + 0x0025, // 7025
        MCxx3WirelessMbusModulePulseOut = Mc401MbusModule + 0x0026, // 7026
        MCxx3KnxModule = Mc401MbusModule + 0x0027, // 7027
        MCxx3AnalogInputModule = Mc401MbusModule + 0x0028, // 7028
        MCxx3PqtModule = Mc401MbusModule + 0x0029, // 7029


        /// <summary>
        /// 0x7000 + 0x30 = 0x7030, so 0x702A to 0x702F have no member.
        /// </summary>
        FlowIqUsAmiRfmodule = Mc401MbusModule + 0x0030, // 7030
        MCxx3Knx = 0x7F00,
        PulseDivider = 0x8100,
        PulseDividerV2 = 0x8101,
        ModemV22 = 0x8200,
        MobileConcentrator = 0x8400,
        UsbMeterReader = 0x8600,
        UsbMbusReader = 0x8601,
        UsbMbusReaderAntennalug = 0x8602,
        RflinkWirelessMbus = 0x8603,
        UsbMeterReaderAntennaplug = 0x8604,
        ReadyConverterCc1101AntennaplugEU = 0x8605,
        ReadyConverterAntennaplugUS = 0x8606,
        ReadyConverterAntennaplugEU = 0x8607,
        ReadyConverterAntennaplugAU = 0x8608,
        ReadyConverterAntennaplugIN = 0x8609,
        ReadyConverterTwoWayEU = 0x860a,
        ReadyConverter3ChUS = 0x860b,
        ReadyConverter3ChEU = 0x860c,
        ReadyConverter3ChAU = 0x860d,
        ReadyConverter3ChIN = 0x860e,
        UsbForWirelessMbusTool = 0x8620,
        RadioLinkConcentratorEWirelessMbusReceiver = 0x8640,
        ReadyEWirelessMbusReceiver = 0x8641,
        MbusMaster250D = 0x8700,
        UtiliKeeper = 0x8900,
        RadioLinkConcentratorLinuxModule = 0x8A00, // 8A00
        ReadyConcentratorLinuxModule = 0x8A01, // 8A01
        ReadyGateway = 0x8B00,
        Gsm5Module = 0x9400,
        /// <summary>
        /// This member and the one after it have the same value as Gsm5Module. A received 0x9400
        /// cannot tell the three apart, and Enum.ToString on it may return any of their names.
        /// </summary>
        Gsm6Module = 0x9400,
        Gsm6TelitModule = 0x9400,
        Gsm6HModule = 0x9500,
        Gsm8i3GModule = 0x9800,
        Gsm8h3GModule = 0x9801,
        Gsm8i2GModule = 0x9802,
        OmniconP2P = 0x9812,
        MucInMeter = 0x9A00,
        MucStandalone = 0x9A01,
        MucP2P = 0x9A02,
        OmnigridConnect = 0x9C00,
        OmniconWiredMuc = 0x9D00,
        Ip201ForRfConcentrator = 0xA200,
        MbusProtocolConverter = 0xD100,
        MbusProtocolConverter1stGen = 0xD101,
        CurrentLoopProtocolConverter = 0xD200,
        SiemensMag8000Std = 0xD300,
        SiemensMag8000Ct = 0xD301,
        NineV = 0xDC00,
        TenEvl = 0xDD00,
        ElevenEvl = 0xDE00,
        NineEvl = 0xDF00,
        /// <summary>
        /// The router families use the offsets 0x01, 0x10, 0x11, 0x13, 0x18, 0x19, 0x1A, 0x1B, 0x1C
        /// and 0x21 from this base. The same offsets recur on the bases 0xE200 and 0xE500 below, so
        /// matching members differ only in the high byte.
        /// </summary>
        RfRouterInMc601 = 0xe000,
        RfRouterInMc401 = RfRouterInMc601 + 0x1,
        RfRouterInMc801 = RfRouterInMc601 + 0x10, // 0xe010
        RfRouterInMc402 = RfRouterInMc601 + 0x11,  // 0xe011
        RfRouterInMc602 = RfRouterInMc601 + 0x13,  // 0xe013
        RfRouterInMc302 = RfRouterInMc601 + 0x18,  // 0xe018
        RfRouterInMc302Zenvoria = RfRouterInMc601 + 0x19, // 0xe019
        RfRouterInMc403 = RfRouterInMc601 + 0x1a, // 0xe01a
        RfRouterInMc603 = RfRouterInMc601 + 0x1b, // 0xe01b
        RfRouterInMc803 = RfRouterInMc601 + 0x1c, // 0xe01c
        RfRouterInMc6M2 = RfRouterInMc601 + 0x21, // 0xe021
        PlcSingleRouter = 0xE100,
        /// <summary>
        /// 0xE000 + 0x200 = 0xE200; RfRouter2ChInMc402, for example, is 0xE211.
        /// </summary>
        RfRouter2ChInMc601 = RfRouterInMc601 + 0x200,
        RfRouter2ChInMc401 = RfRouter2ChInMc601 + 0x1,
        RfRouter2ChInMc801 = RfRouter2ChInMc601 + 0x10,
        RfRouter2ChInMc402 = RfRouter2ChInMc601 + 0x11,
        RfRouter2ChInMc302 = RfRouter2ChInMc601 + 0x18,
        RfRouter2ChInMc602 = RfRouter2ChInMc601 + 0x13,
        RfRouter2ChInMc302Zenvoria = RfRouter2ChInMc601 + 0x19,
        RfRouter2ChInMc403 = RfRouter2ChInMc601 + 0x1a,
        RfRouter2ChInMc603 = RfRouter2ChInMc601 + 0x1b,
        RfRouter2ChInMc803 = RfRouter2ChInMc601 + 0x1c,
        RfRouter2ChInMc6M2 = RfRouter2ChInMc601 + 0x21,

        /// <summary>
        /// 0xE000 + 0x500 = 0xE500; RfRouter2Ch500mWInMc6M2, for example, is 0xE521.
        /// </summary>
        RfRouter2Ch500mWInMc601 = RfRouterInMc601 + 0x500,
        RfRouter2Ch500mWInMc401 = RfRouter2Ch500mWInMc601 + 0x1,
        RfRouter2Ch500mWInMc801 = RfRouter2Ch500mWInMc601 + 0x10,
        RfRouter2Ch500mWInMc402 = RfRouter2Ch500mWInMc601 + 0x11,
        RfRouter2Ch500mWInMc602 = RfRouter2Ch500mWInMc601 + 0x13,
        RfRouter2Ch500mWInMc302 = RfRouter2Ch500mWInMc601 + 0x18,
        RfRouter2Ch500mWInMc302Zenvoria = RfRouter2Ch500mWInMc601 + 0x19,
        RfRouter2Ch500mWInMc403 = RfRouter2Ch500mWInMc601 + 0x1a,
        RfRouter2Ch500mWInMc603 = RfRouter2Ch500mWInMc601 + 0x1b,
        RfRouter2Ch500mWInMc803 = RfRouter2Ch500mWInMc601 + 0x1c,
        RfRouter2Ch500mWInMc6M2 = RfRouter2Ch500mWInMc601 + 0x21,
        /// <summary>
        /// 0xE000 + 0xE00 = 0xEE00, just below the 0xEF00 run that follows.
        /// </summary>
        PlcConcentrator = RfRouterInMc601 + 0xE00,
        RfConcentratorPhilipsObsolete = 0xEF00,
        /// <summary>
        /// These use offsets 1, 3, 5 and 6 from 0xEF00, so 0xEF02 and 0xEF04 have no member.
        /// </summary>
        RfConcentratorPhilips = RfConcentratorPhilipsObsolete + 0x1,
        RfConcentratorNrz = RfConcentratorPhilipsObsolete + 0x3,
        RfConcentratorGsm5i = RfConcentratorPhilipsObsolete + 0x5,
        RfConcentratorGsm6i = RfConcentratorPhilipsObsolete + 0x6, // 0xef06
        OpticEyeIrdaMideno = 0xF001,
        Mc66Cde = 0xfe00,
        McIII = 0xff00,
        /// <summary>
        /// 65535 is ushort.MaxValue, the top of the underlying range.
        /// </summary>
        UnknownMeter = 65535,
    }
}
