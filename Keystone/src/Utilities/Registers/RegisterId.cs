/*
 * Names numeric register identifiers as ushort values. They are grouped by meaning but are neither
 * dense nor ordered by the number in each name, so a value cannot be derived from its name;
 * Energy1 to Energy9, for example, sit at 60, 94, 63, 61, 62, 95, 96, 97 and 110. The identifiers
 * from 1001 up form a separate block, and None is 0, the default.
 */
namespace Keystone.Utilities.Registers
{
    /// <summary>
    /// Any ushort from 0 to 65535 converts to this type, whether or not a member has that value.
    /// </summary>
    public enum RegisterId: ushort
    {
        None            = 0,

        /// <summary>
        /// The order in this block is Energy1, Energy4, Energy5, Energy3, on 60 to 63.
        /// </summary>
        Energy1         = 60,
        Energy4         = 61,
        Energy5         = 62,
        Energy3         = 63,

        TariffReg2      = 64,
        TariffReg3      = 65,

        TariffLimit2    = 66,
        TariffLimit3    = 67,

        /// <summary>
        /// Volume1 and Volume2 are 68 and 69, and 70 and 71 have no member before Mass1 at 72.
        /// </summary>
        Volume1         = 68,
        Volume2         = 69,

        Mass1           = 72,
        Mass2           = 73,

        Flow1           = 74,
        Flow2           = 75,

        Power1          = 80,

        InputA          = 84,
        InputB          = 85,

        /// <summary>
        /// Temp1 to Temp3 are 86 to 88, with Temp1MinusTemp2 at 89; Temp4 is far from them at 122.
        /// </summary>
        Temp1           = 86,
        Temp2           = 87,
        Temp3           = 88,
        Temp1MinusTemp2 = 89,

        Pressure1       = 91,
        Pressure2       = 92,

        /// <summary>
        /// Energy2 sits at 94, next to Energy6 to Energy8 rather than near Energy1.
        /// </summary>
        Energy2         = 94,    
        Energy6         = 95,
        Energy7         = 96,
        Energy8         = 97,

        LogDaySetUp     = 98,
        InfoCode        = 99,

        MeterNoInputB   = 104,

        Energy9         =110,
        MeterNoHigh     =112,

        InfoEventCounter=113,
        MeterNoInputA   =114,

        Temp4           =122,

        /// <summary>
        /// In each min/max pair the date register comes right before its value; MaxFlow1DateYear is
        /// 123, for example, and MaxFlow1Year is 124. The monthly set starts at 138.
        /// </summary>
        MaxFlow1DateYear=123,
        MaxFlow1Year    =124,
        MinFlow1DateYear=125,
        MinFlow1Year    =126,

        MaxPower1DateYear  = 127,
        MaxPower1Year      = 128,

        MinPower1DateYear  = 129,
        MinPower1Year      = 130,

        MaxFlow1DateMonth  = 138,
        MaxFlow1Month      = 139,
        MinFlow1DateMonth  = 140,
        MinFlow1Month      = 141,

        MaxPower1DateMonth = 142,
        MaxPower1Month     = 143,

        MinPower1DateMonth = 144,
        MinPower1v         = 145,

        /// <summary>
        /// The averages skip 148: the yearly pair is 146 and 147 and the monthly pair 149 and 150.
        /// </summary>
        AvrTemp1Year       = 146,
        AvrTemp2Year       = 147,

        AvrTemp1Month      = 149,
        AvrTemp2Month      = 150,

        ProgNo             = 152,
        ConfNo1            = 153,
        CheckSum           = 154,
        HighResEnergy      = 155,

        /// <summary>
        /// The module identifiers are not contiguous: top 157, bottom 158, second bottom 171,
        /// external 172.
        /// </summary>
        TopModuleId        = 157,
        BottomModuleId     = 158,
        ConfNo2            = 168,
        BottomModuleId2    = 171,
        ExtModuleId        = 172,

        ErrorHourCounter   = 175,

        DifferensEnergy    = 178,
        ControlEnergy      = 179,

        DifferensVol       = 180,
        ControlVol         = 181,

        /// <summary>
        /// The PriAddr/SecAddr pairs are top 182/183, bottom 184/185, second bottom 218/219 and
        /// external 220/221.
        /// </summary>
        MBusTopDispPriAddr = 182,
        MBusTopDispSecAddr = 183,
        MBusBotDispPriAddr = 184,
        MBusBotDispSecAddr = 185,
        Timestamp1         = 186,
        Timestamp2         = 187,
        LogInterVal        = 199,
        LogStatus          = 200,

        AnalogSensorTypeA  = 201,
        AnalogSensorTypeB  = 202,
        AnalogInA          = 203,
        AnalogInB          = 204,

        MBusBot2DispPriAddr= 218,
        MBusBot2DispSecAddr= 219,
        MBusExtDispPriAddr = 220,
        MBusExtDispSecAddr = 221,
        ConfigChangedEventCount = 222,
 
        HighResVolume      = 223,
        InputC             = 224,
        InputD             = 225,
        MeterNoInputC      = 226,
        MeterNoInputD      = 227,
        ConfNo3            = 228,

        AutoIntT1Averrage  = 229,
        AutoIntT2Averrage  = 230,
 
        IncrementConfigChangeEvetCount = 231,  
        ClearLogs          = 232,
        ClearStaticInfo    = 233,
 
        InAPrecounter       = 234,
        InBPrecounter       = 235,
        LegalLock           = 237,
        RFStatus            = 238,

        V1HighRes           = 239,
        V1Resolution        = 240,
 
        MaxFlow1Day         = 241,
        MinFlow1Day         = 242,

        V1Reverse           = 243,  
        OEStatus            = 244,

        UK1                 = 245,
        UK2                 = 246,
        UK3                 = 247,
        DEK                 = 248,

        GPK1                = 249,
        GPK2                = 250,
        GPK3                = 251,
        GPK4                = 252,

        StatusControl       = 253,
        TypeNummer          = 252,
        DispBitMap          = 255,

        /// <summary>
        /// From 256 on the values no longer fit in one byte, so these identifiers need the full 16
        /// bits.
        /// </summary>
        PressureUpdateInterval = 256,

        V1ImpTal            = 257,
        V2ImpTal            = 258,
        V1QP                = 259,
        V2QP                = 260,
        PulseOutCtrl        = 261,
        PulseOutDiv1        = 262,
        PulseOutPeriod1     = 263,
        WMBusTypeConfig     = 264,
        ModuleInstallationReq=265,
 
        E1HighRes           = 266,
        E3HighRes           = 267,
 
        QPAvgTime           = 268,
        ThetaHC             = 269,
        Acode               = 270,
        Bcode               = 271,

        FlowDeltaPhase      = 275,
        FlowPulsesRaw       = 276,
        FlowPulsesAdj       = 277,

        FlowCWater2         = 278,
        UniversalMeterId    = 279,

        Tm                  = 280,
        To                  = 281,

        SetupTimeLeft       = 282,
        DispOffTimeLeft     = 283,

        E1InletHighRes      = 284,
        E1OutletHighRes     = 285,
        E3InletHighRes      = 286,
        E3OutletHighRes     = 287,

        ShipMode            = 288,
        TestTimeLeft        = 289,
        SetupAtShipMode     = 290,
        ConfigRecRemaining  = 291,

        /// <summary>
        /// The TempMedia (292 to 298) and TempAmbient (299 to 305) runs share one order: instant,
        /// then min, max and average for the month, then the same three for the day.
        /// </summary>
        TempMediaInstant     = 292,
        TempMediaMinMonth    = 293,
        TempMediaMaxMonth    = 294,
        TempMediaAvgMonth    = 295,
        TempMediaMinDay      = 296,
        TempMediaMaxDay      = 297,
        TempMediaAvgDay      = 298,
        TempAmbientInstant   = 299,
        TempAmbientMinMonth  = 300,
        TempAmbientMaxMonth  = 301,
        TempAmbientAvgMonth  = 302,
        TempAmbientMinDay    = 303,
        TempAmbientMaxDay    = 304,
        TempAmbientAvgDay    = 305,

        RFIntervalWalkBy    = 306,
        RFIntervalFixed     = 307,
        RFPowerWalkBy       = 308,
        RFPowerFixed        = 309,
        RFNetworkCtrl       = 310,

        /// <summary>
        /// The EncodedOutput registers fill 311 to 314, and FluidType at 315 is the highest
        /// identifier below the 1001 block.
        /// </summary>
        EncodedOutputEnable = 311,
        EncodedOutputPackageType = 312,
        EncodedOutputPackageDivision = 313,
        EncodedOutputEndpointId = 314, 

        FluidType = 315,

        /// <summary>
        /// This block starts at 1001; 1008 and 1009 have no member, and nothing lies between 1010
        /// and 1030.
        /// </summary>
        SerialNumber            = 1001,
        Clock                   = 1002,
        Date                    = 1003,
        HourCounter             = 1004,
        MeterType               = 1005,
        SWrev                   = 1006,
        HWrev                   = 1007,
        MeterNumberLow          = 1010,
        InternalNumber          = 1030,
        OperationState          = 1032,
    }
}
