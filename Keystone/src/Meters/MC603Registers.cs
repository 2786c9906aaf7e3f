namespace Keystone.Meters
{
    /// <summary>
    /// Register ids for this meter family. Each trailing comment gives the register's data type and
    /// its position in the list. Positions run 0x01, 0x02 and so on in declaration order, not in id
    /// order, so adding a member in the middle shifts every later position.
    /// </summary>
    public enum MC603Registers
    {
        /// <summary>
        /// Ids are not in numeric order, and the same number can mean something else in another
        /// family's enum. Always look ids up in this enum, never in a sibling one.
        /// </summary>
        RID_OpticalEyeStatus = 244,       // uint8 | 0x01
        RID_sequenceCurrent = 395,       // uint16 | 0x02
        RID_sequenceAdaptive = 396,       // uint16 | 0x03
        RID_sequenceBudget = 531,       // uint32 | 0x04
        /// <summary>
        /// The MC803 enum uses 532 as RID_OpticalEyeLock. The number matches, but the member names
        /// differ between the two enums.
        /// </summary>
        RID_opticalEyeOnOff = 532,        // uint8 | 0x05
        RID_TemperatureOffset = 345,        // uint16 | 0x06
        RID_ClearLogs = 232,       // uint8 | 0x07
        RID_LegalLock = 237,       // uint8 | 0x08
        RID_OperationState = 1032,       // uint8 | 0x09
        RID_ConfigChangeCnt = 222,       // uint8 | 0x0A
        RID_IncConfigChangeCnt = 231,       // uint8 | 0x0B
        RID_ShipMode = 288,      // uint8 | 0x0C
        RID_SetupAtShipMode = 290,      // uint8 | 0x0D
        RID_SetupTimeLeft = 282,      // uint16 | 0x0E
        RID_TestTimeLeft = 289,      // uint16 | 0x0F
        RID_ConfigRecRemaining = 291,      // uint8 | 0x10
        RID_MeterNoInA1 = 114,       // uint8 | 0x11
        RID_MeterNoInB1 = 104,       // uint8 | 0x12
        RID_MeterNoInA2 = 226,      // uint8 | 0x13
        RID_MeterNoInB2 = 227,      // uint8 | 0x14
        RID_UniversalMeterID = 279,       // uint16 | 0x15
        RID_CheckSum1 = 154,       // uint8 | 0x16
        RID_SWRevision = 346,       // uint8 | 0x17
        /// <summary>
        /// char [n] registers are fixed-length text, not numbers. RID_UFEK2 is listed before
        /// RID_UFEK1.
        /// </summary>
        RID_UFEK2 = 519,      // char [2] | 0x18
        RID_UFEK1 = 518,       // char [2] | 0x19
        RID_GPK1 = 249,       // uint8 | 0x1A
        RID_DEK = 248,       // uint8 | 0x1B
        RID_MBusAdrSecModule2 = 219,      // uint8 | 0x1C
        RID_MBusAdrPriModule2 = 218,      // uint8 | 0x1D
        RID_MBusAdrSecModule1 = 185,      // uint8 | 0x1E
        RID_MBusAdrPriModule1 = 184,      // uint8 | 0x1F
        RID_MBusAdrSecOnBoard = 183,      // uint8 | 0x20
        RID_MBusAdrPriOnBoard = 182,      // uint8 | 0x21
        RID_MBusSecAddrOfReqInterface = 392,      // uint8 | 0x22
        RID_MBusPriAddrOfReqInterface = 391,      // uint8 | 0x23
        RID_MeterNoCombined = 347,      // uint32 | 0x24
        RID_MeterNo2 = 112,       // uint8 | 0x25
        /// <summary>
        /// Ids above 1000 (1001 to 1032) appear in most of these enums with the same meaning, so
        /// shared code can read them by number across families.
        /// </summary>
        RID_MeterNo1 = 1010,      // uint8 | 0x26
        RID_SerialNo = 1001,      // uint8 | 0x27
        RID_InternalNo = 1030,      // uint8 | 0x28
        RID_T5 = 366,       // uint16 | 0x29
        RID_TL4 = 363,      // uint16 | 0x2A
        RID_TL3 = 67,       // uint16 | 0x2B
        RID_TL2 = 66,       // uint16 | 0x2C
        RID_COP_RunningAveragePeriod = 397,      // uint16 | 0x2D
        RID_XDay_Year1 = 327,      // uint8 | 0x2E
        RID_XDay_Month1 = 329,      // uint8 | 0x2F
        RID_XDay_Year2 = 328,      // uint8 | 0x30
        RID_XDay_Month2 = 330,      // uint8 | 0x31
        RID_QPAvgTime = 268,      // uint16 | 0x32
        RID_ThetaHC = 269,      // uint8 | 0x33
        RID_T2Preset = 403,      // uint8 | 0x34
        RID_ConsumptionType = 352,      // uint8 | 0x35
        RID_MBusVersion = 353,      // uint8 | 0x36
        RID_InstallationType = 354,      // uint8 | 0x37
        RID_ConfigNo4 = 368,      // uint32 | 0x38
        RID_ConfigNo3 = 228,      // uint32 | 0x39
        RID_ConfigNo2 = 168,      // uint32 | 0x3A
        RID_ConfigNo1 = 153,      // uint32 | 0x3B
        RID_BCode = 271,     // uint8 | 0x3C
        RID_ACode = 270,      // uint8 | 0x3D
        RID_DynamicTypeNo = 378,      // char [7] | 0x3E
        RID_TypeNo = 254,      // char [7] | 0x3F
        RID_MeterType = 1005,      // char [3] | 0x40
        RID_MeterMainSubType = 404,      // uint8 | 0x41
        RID_IntervalLoggerDataQuality = 338,      // uint8 | 0x42
        RID_SWDOldSWRevision = 374,      // uint8 | 0x43
        RID_SWDStatusOfOperation = 375,      // uint8 | 0x44
        RID_SWDDownloadingPartyID = 376,      // uint8 | 0x45
        RID_LastConfigurationSource = 394,      // uint8 | 0x46
        RID_UnitResolution = 514,      // uint8 | 0x47
        RID_ConfigLogIndex = 515,      // uint8 | 0x48
        /// <summary>
        /// time_of_day_t registers carry a time value, not a plain integer, and are decoded
        /// differently from the uintN entries.
        /// </summary>
        RID_TimeStampCalculation = 349,      // time_of_day_t | 0x49
        RID_TimeStampCurrent = 350,      // time_of_day_t | 0x4A
        RID_ConfigCounter = 341,      // uint8 | 0x4B
        RID_CallCounter = 342,      // uint8 | 0x4C
        RID_IntegrationCounter = 343,     // uint8 | 0x4D
        RID_LogCounter = 344,     // uint8 | 0x4E
        RID_RFStatus = 238,      // uint8 | 0x4F
        /// <summary>
        /// Here 480 and 481 are pulse-figure registers. In MC803 the same ids are 64-bit
        /// verification registers, so a value read with the wrong enum is misread silently.
        /// </summary>
        RID_InB2_PulseFigure = 481,       // uint8 | 0x50
        RID_InA2_PulseFigure = 480,       // uint8 | 0x51
        RID_InB1_PulseFigure = 235,       // uint8 | 0x52
        RID_InA1_PulseFigure = 234,       // uint8 | 0x53
        RID_V1PulseFigure = 257,       // uint8 | 0x54
        RID_V1QP = 259,       // uint16 | 0x55
        RID_InfoEvent = 113,       // uint8 | 0x56
        RID_Info = 99,     // char [1] | 0x57
        RID_InfoBits = 369,      // uint16 | 0x58
        RID_InfoHR = 175,      // uint8 | 0x59
        RID_HR = 1004,      // uint8 | 0x5A
        RID_Clock = 1002,      // uint8 | 0x5B
        RID_Date = 1003,      // uint8 | 0x5C
        RID_Time = 348,      // uint8 | 0x5D
        RID_P2AverageDay = 506,      // uint16 | 0x5E
        RID_P1AverageDay = 505,      // uint16 | 0x5F
        RID_P2AverageHour = 508,      // uint16 | 0x60
        RID_P1AverageHour = 507,      // uint16 | 0x61
        RID_P2 = 92,      // uint16 | 0x62
        RID_P1 = 91,      // uint16 | 0x63
        /// <summary>
        /// uint24 values take three bytes and have no matching .NET type. Widen them to int or uint
        /// when decoding.
        /// </summary>
        RID_ControlledOutputPulse_1 = 339,      // uint24 | 0x64
        RID_ControlledOutputPulse_2 = 340,      // uint24 | 0x65
        RID_COPYear = 355,      // uint8 | 0x66
        RID_COPMonth = 367,      // uint8 | 0x67
        RID_InB_POWER = 372,      // uint8 | 0x68
        RID_COP = 371,      // uint8 | 0x69
        RID_InB2 = 225,     // uint8 | 0x6A
        RID_InA2 = 224,     // uint8 | 0x6B
        RID_InB1 = 85,      // uint8 | 0x6C
        RID_InA1 = 84,      // uint8 | 0x6D
        RID_T3_2Raw = 476,      // uint24 | 0x6E
        RID_T3_1Raw = 475,      // uint24 | 0x6F
        RID_T2_2Raw = 361,      // uint24 | 0x70
        RID_T2_1Raw = 360,      // uint24 | 0x71
        RID_T1_2Raw = 359,      // uint24 | 0x72
        RID_T1_1Raw = 358,      // uint24 | 0x73
        RID_TRefMaxRaw = 356,       // uint24 | 0x74
        RID_TRefMinRaw = 357,       // uint24 | 0x75
        RID_T2AvgYear = 147,      // uint16 | 0x76
        RID_T1AvgYear = 146,      // uint16 | 0x77
        RID_T2AvgMonth = 150,       // uint16 | 0x78
        RID_T1AvgMonth = 149,       // uint16 | 0x79
        RID_T3TimeAverageDay = 477,       // uint16 | 0x7A
        RID_T2TimeAverageDay = 380,       // uint16 | 0x7B
        RID_T1TimeAverageDay = 379,       // uint16 | 0x7C
        RID_T3TimeAverageHour = 478,      // uint16 | 0x7D
        RID_T2TimeAverageHour = 382,      // uint16 | 0x7E
        RID_T1TimeAverageHour = 381,      // uint16 | 0x7F
        /// <summary>
        /// Temperature differences are signed (int16) even though the absolute temperatures are
        /// uint16, so a negative delta stays in range.
        /// </summary>
        RID_deltaTDeciDegree = 400,       // int16 | 0x80
        RID_T2DeciDegree = 399,       // uint16 | 0x81
        RID_T1DeciDegree = 398,       // uint16 | 0x82
        RID_T4 = 122,      // uint16 | 0x83
        RID_T3 = 88,       // uint16 | 0x84
        RID_dT1T2 = 89,     // int16 | 0x85
        RID_T2 = 87,      // uint16 | 0x86
        RID_T1 = 86,      // uint16 | 0x87
        RID_Power1MaxDate_Month = 142,      // uint8 | 0x88
        RID_Power1MaxDate_Year = 127,     // uint8 | 0x89
        RID_Power1MinDate_Month = 144,      // uint8 | 0x8A
        RID_Power1MinDate_Year = 129,     // uint8 | 0x8B
        RID_Power1MaxTime_Month = 389,      // time_of_day_t | 0x8C
        RID_Power1MaxTime_Year = 385,     // time_of_day_t | 0x8D
        RID_Power1MinTime_Month = 390,      // time_of_day_t | 0x8E
        RID_Power1MinTime_Year = 386,     // time_of_day_t | 0x8F
        RID_Power1Max_Month = 143,      // uint16 | 0x90
        RID_Power1Max_Year = 128,     // uint16 | 0x91
        RID_Power1Min_Month = 145,      // uint16 | 0x92
        RID_Power1Min_Year = 130,     // uint16 | 0x93
        RID_Power1 = 80,      // uint16 | 0x94
        RID_Flow1MaxDate_Month = 138,       // uint8 | 0x95
        RID_Flow1MaxDate_Year = 123,      // uint8 | 0x96
        RID_Flow1MinDate_Month = 140,       // uint8 | 0x97
        RID_Flow1MinDate_Year = 125,      // uint8 | 0x98
        RID_Flow1MaxTime_Month = 387,       // time_of_day_t | 0x99
        RID_Flow1MaxTime_Year = 383,      // time_of_day_t | 0x9A
        RID_Flow1MinTime_Month = 388,       // time_of_day_t | 0x9B
        RID_Flow1MinTime_Year = 384,      // time_of_day_t | 0x9C
        RID_Flow1Max_Month = 139,       // uint16 | 0x9D
        RID_Flow1Max_Year = 124,      // uint16 | 0x9E
        RID_Flow1Min_Month = 141,       // uint16 | 0x9F
        RID_Flow1Min_Year = 126,      // uint16 | 0xA0
        RID_Flow2 = 75,     // uint16 | 0xA1
        RID_Flow1 = 74,     // uint16 | 0xA2
        RID_T2AvgAutoInt = 230,     // uint16 | 0xA3
        RID_T1AvgAutoInt = 229,     // uint16 | 0xA4
        RID_V1_AutoInt = 337,     // uint24 | 0xA5
        RID_A2Autoint = 402,      // uint16 | 0xA6
        RID_A1Autoint = 401,      // uint16 | 0xA7
        RID_E3OutletHighRes_AutoInt = 336,      // uint24 | 0xA8
        RID_E3InletHighRes_AutoInt = 335,      // uint24 | 0xA9
        RID_E1OutletHighRes_AutoInt = 334,      // uint24 | 0xAA
        RID_E1InletHighRes_AutoInt = 333,       // uint24 | 0xAB
        RID_E1HighRes_AutoInt = 331,      // uint32 | 0xAC
        RID_E3HighRes_AutoInt = 332,      // uint32 | 0xAD
        RID_V1HighRes = 239,      // uint32 | 0xAE
        RID_E3HighRes = 267,      // uint32 | 0xAF
        RID_E1HighRes = 266,      // uint32 | 0xB0
        RID_M2 = 73,      // uint16 | 0xB1
        RID_M1 = 72,      // uint16 | 0xB2
        RID_dV = 180,     // uint24 | 0xB3
        RID_cV = 181,     // uint24 | 0xB4
        RID_V2 = 69,      // uint16 | 0xB5
        RID_TA4 = 362,      // uint16 | 0xB6
        RID_TA3 = 65,     // uint16 | 0xB7
        RID_TA2 = 64,     // uint16 | 0xB8
        RID_dE = 178,     // uint16 | 0xB9
        RID_cE = 179,     // uint16 | 0xBA
        /// <summary>
        /// RID_E11 and RID_E10 are signed 24-bit, unlike the other energy registers.
        /// </summary>
        RID_E11 = 474,      // int24 | 0xBB
        RID_E10 = 473,      // int24 | 0xBC
        RID_E9 = 110,     // uint32 | 0xBD
        RID_E8 = 97,      // uint32 | 0xBE
        RID_E7 = 96,      // uint32 | 0xBF
        RID_E6 = 95,      // uint32 | 0xC0
        RID_E5 = 62,      // uint32 | 0xC1
        RID_E4 = 61,      // uint32 | 0xC2
        RID_E2 = 94,      // uint32 | 0xC3
        RID_A2 = 365,     // uint16 | 0xC4
        RID_A1 = 364,     // uint16 | 0xC5
        RID_V1 = 68,      // uint24 | 0xC6
        RID_E3 = 63,      // uint24 | 0xC7
        RID_E1 = 60,      // uint24 | 0xC8
        RID_DispSegTest = 159,      // uint8 | 0xC9
        RID_LoopStop = 273,     // uint8 | 0xCA
        RID_EndSetup = 272,     // uint8 | 0xCB
        RID_Module = 370,     // uint32 | 0xCC
        RID_Module2 = 457,      // uint32 | 0xCD
        RID_TypeApprovalRevisionMID = 510,      // uint8 | 0xCE
        RID_TypeApprovalRevisionTS = 511,     // uint8 | 0xCF
        RID_TypeApprovalRevisionNational = 512,      // uint8 | 0xD0
    }
}
