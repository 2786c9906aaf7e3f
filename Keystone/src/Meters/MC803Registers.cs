namespace Keystone.Meters
{
    /// <summary>
    /// Register ids for the MC803 family. This list is mostly the MC603 set plus more registers,
    /// with positions renumbered, so a position here does not match the same register's position in
    /// MC603.
    /// </summary>
    public enum MC803Registers
    {
        RID_OpticalEyeStatus = 244,       // uint8 | 0x01
        RID_sequenceCurrent = 395,       // uint16 | 0x02
        RID_sequenceAdaptive = 396,       // uint16 | 0x03
        RID_sequenceBudget = 531,       // uint32 | 0x04
        /// <summary>
        /// RID_opticalEyeOnOff from MC603 does not sit here. Id 532 appears further down as
        /// RID_OpticalEyeLock.
        /// </summary>
        RID_TemperatureOffset = 345,        // uint16 | 0x05
        RID_ClearLogs = 232,       // uint8 | 0x06
        RID_LegalLock = 237,       // uint8 | 0x07
        RID_OperationState = 1032,       // uint8 | 0x08
        RID_ConfigChangeCnt = 222,       // uint8 | 0x09
        RID_IncConfigChangeCnt = 231,       // uint8 | 0x0A
        RID_ShipMode = 288,      // uint8 | 0x0B
        RID_SetupAtShipMode = 290,      // uint8 | 0x0C
        RID_SetupTimeLeft = 282,      // uint16 | 0x0D
        RID_TestTimeLeft = 289,      // uint16 | 0x0E
        RID_ConfigRecRemaining = 291,      // uint8 | 0x0F
        RID_MeterNoInA1 = 114,       // uint8 | 0x10
        RID_MeterNoInB1 = 104,       // uint8 | 0x11
        RID_MeterNoInA2 = 226,      // uint8 | 0x12
        RID_MeterNoInB2 = 227,      // uint8 | 0x13
        RID_UniversalMeterID = 279,       // uint16 | 0x14
        RID_CheckSum1 = 154,       // uint8 | 0x15
        RID_SWRevision = 346,       // uint8 | 0x16
        RID_UFEK2 = 519,      // char [2] | 0x17
        RID_UFEK1 = 518,       // char [2] | 0x18
        RID_GPK1 = 249,       // uint8 | 0x19
        RID_DEK = 248,       // uint8 | 0x1A
        RID_MBusAdrSecModule2 = 219,      // uint8 | 0x1B
        RID_MBusAdrPriModule2 = 218,      // uint8 | 0x1C
        RID_MBusAdrSecModule1 = 185,      // uint8 | 0x1D
        RID_MBusAdrPriModule1 = 184,      // uint8 | 0x1E
        RID_MBusAdrSecOnBoard = 183,      // uint8 | 0x1F
        RID_MBusAdrPriOnBoard = 182,      // uint8 | 0x20
        RID_MBusSecAddrOfReqInterface = 392,      // uint8 | 0x21
        RID_MBusPriAddrOfReqInterface = 391,      // uint8 | 0x22
        RID_MeterNoCombined = 347,      // uint32 | 0x23
        RID_MeterNo2 = 112,       // uint8 | 0x24
        RID_MeterNo1 = 1010,      // uint8 | 0x25
        RID_SerialNo = 1001,      // uint8 | 0x26
        RID_InternalNo = 1030,      // uint8 | 0x27
        /// <summary>
        /// The type-approval revisions come early in this list, but at the end of the MC603 list.
        /// </summary>
        RID_TypeApprovalRevisionMID = 510,      // uint8 | 0x28
        RID_TypeApprovalRevisionTS = 511,     // uint8 | 0x29
        RID_TypeApprovalRevisionNational = 512,      // uint8 | 0x2A
        RID_OpticalEyeLock = 532,       // uint8 | 0x2B
        RID_T5 = 366,       // uint16 | 0x2C
        RID_TL4 = 363,      // uint16 | 0x2D
        RID_TL3 = 67,       // uint16 | 0x2E
        RID_TL2 = 66,       // uint16 | 0x2F
        RID_COP_RunningAveragePeriod = 397,      // uint16 | 0x30
        RID_XDay_Year1 = 327,      // uint8 | 0x31
        RID_XDay_Month1 = 329,      // uint8 | 0x32
        RID_XDay_Year2 = 328,      // uint8 | 0x33
        RID_XDay_Month2 = 330,      // uint8 | 0x34
        RID_QPAvgTime = 268,      // uint16 | 0x35
        /// <summary>
        /// Ids 590 to 629 exist only in this family among the meter enums shown.
        /// </summary>
        RID_tAvgTime = 606,     // uint8 | 0x36
        RID_ThetaHC = 269,      // uint8 | 0x37
        RID_T2Preset = 403,      // uint8 | 0x38
        RID_ConsumptionType = 352,      // uint8 | 0x39
        RID_MBusVersion = 353,      // uint8 | 0x3A
        RID_InstallationType = 354,      // uint8 | 0x3B
        RID_ConfigNo4 = 368,      // uint32 | 0x3C
        RID_ConfigNo3 = 228,      // uint32 | 0x3D
        RID_ConfigNo2 = 168,      // uint32 | 0x3E
        RID_ConfigNo1 = 153,      // uint32 | 0x3F
        RID_BCode = 271,     // uint8 | 0x40
        RID_ACode = 270,      // uint8 | 0x41
        RID_DynamicTypeNo = 378,      // char [7] | 0x42
        RID_TypeNo = 254,      // char [7] | 0x43
        RID_MeterType = 1005,      // char [3] | 0x44
        RID_MeterMainSubType = 404,      // uint8 | 0x45
        RID_IntervalLoggerDataQuality = 338,      // uint8 | 0x46
        RID_SWDOldSWRevision = 374,      // uint8 | 0x47
        RID_SWDStatusOfOperation = 375,      // uint8 | 0x48
        RID_SWDDownloadingPartyID = 376,      // uint8 | 0x49
        RID_LastConfigurationSource = 394,      // uint8 | 0x4A
        RID_UnitResolution = 514,      // uint8 | 0x4B
        RID_ConfigLogIndex = 515,      // uint8 | 0x4C
        RID_TimeStampCalculation = 349,      // time_of_day_t | 0x4D
        RID_TimeStampCurrent = 350,      // time_of_day_t | 0x4E
        RID_ConfigCounter = 341,      // uint8 | 0x4F
        RID_CallCounter = 342,      // uint8 | 0x50
        RID_IntegrationCounter = 343,     // uint8 | 0x51
        RID_LogCounter = 344,     // uint8 | 0x52
        RID_RFStatus = 238,      // uint8 | 0x53
        RID_InB1_PulseFigure = 235,       // uint8 | 0x54
        RID_InA1_PulseFigure = 234,       // uint8 | 0x55
        RID_V1PulseFigure = 257,       // uint8 | 0x56
        RID_V1QP = 259,       // uint16 | 0x57
        RID_InfoEvent = 113,       // uint8 | 0x58
        RID_Info = 99,     // char [1] | 0x59
        RID_InfoBits = 369,      // uint16 | 0x5A
        RID_InfoHR = 175,      // uint8 | 0x5B
        RID_HR = 1004,      // uint8 | 0x5C
        RID_Clock = 1002,      // uint8 | 0x5D
        RID_Date = 1003,      // uint8 | 0x5E
        RID_Time = 348,      // uint8 | 0x5F
        RID_P2AverageDay = 506,      // uint16 | 0x60
        RID_P1AverageDay = 505,      // uint16 | 0x61
        RID_P2AverageHour = 508,      // uint16 | 0x62
        RID_P1AverageHour = 507,      // uint16 | 0x63
        RID_P2 = 92,      // uint16 | 0x64
        RID_P1 = 91,      // uint16 | 0x65
        RID_ControlledOutputPulse_1 = 339,      // uint24 | 0x66
        RID_ControlledOutputPulse_2 = 340,      // uint24 | 0x67
        RID_COPYear = 355,      // uint8 | 0x68
        RID_COPMonth = 367,      // uint8 | 0x69
        RID_InB_POWER = 372,      // uint8 | 0x6A
        RID_COP = 371,      // uint8 | 0x6B
        RID_InB2 = 225,     // uint8 | 0x6C
        RID_InA2 = 224,     // uint8 | 0x6D
        RID_InB1 = 85,      // uint8 | 0x6E
        RID_InA1 = 84,      // uint8 | 0x6F
        RID_PTType = 618,     // uint8 | 0x70
        RID_T3_2Raw = 476,      // uint24 | 0x71
        RID_T3_1Raw = 475,      // uint24 | 0x72
        RID_T2_2Raw = 361,      // uint24 | 0x73
        RID_T2_1Raw = 360,      // uint24 | 0x74
        RID_T1_2Raw = 359,      // uint24 | 0x75
        RID_T1_1Raw = 358,      // uint24 | 0x76
        RID_TRefMaxRaw = 356,       // uint24 | 0x77
        RID_TRefMinRaw = 357,       // uint24 | 0x78
        /// <summary>
        /// The T1/T2 min/max time registers here are uint8. The Power1/Flow1 time registers of the
        /// same period are time_of_day_t.
        /// </summary>
        RID_T2MaxTime_Month = 590,      // uint8 | 0x79
        RID_T2MaxTime_Year = 591,     // uint8 | 0x7A
        RID_T2MinTime_Month = 592,      // uint8 | 0x7B
        RID_T2MinTime_Year = 593,     // uint8 | 0x7C
        RID_T2Max_Month = 594,      // uint16 | 0x7D
        RID_T2Max_Year = 595,     // uint16 | 0x7E
        RID_T2Min_Month = 596,      // uint16 | 0x7F
        RID_T2Min_Year = 597,     // uint16 | 0x80
        RID_T1MaxTime_Month = 598,      // uint8 | 0x81
        RID_T1MaxTime_Year = 599,     // uint8 | 0x82
        RID_T1MinTime_Month = 600,      // uint8 | 0x83
        RID_T1MinTime_Year = 601,     // uint8 | 0x84
        RID_T1Max_Month = 602,      // uint16 | 0x85
        RID_T1Max_Year = 603,     // uint16 | 0x86
        RID_T1Min_Month = 604,      // uint16 | 0x87
        RID_T1Min_Year = 605,     // uint16 | 0x88
        RID_T2AvgYear = 147,      // uint16 | 0x89
        RID_T1AvgYear = 146,      // uint16 | 0x8A
        RID_T2AvgMonth = 150,       // uint16 | 0x8B
        RID_T1AvgMonth = 149,       // uint16 | 0x8C
        RID_T3TimeAverageDay = 477,       // uint16 | 0x8D
        RID_T2TimeAverageDay = 380,       // uint16 | 0x8E
        RID_T1TimeAverageDay = 379,       // uint16 | 0x8F
        RID_T3TimeAverageHour = 478,      // uint16 | 0x90
        RID_T2TimeAverageHour = 382,      // uint16 | 0x91
        RID_T1TimeAverageHour = 381,      // uint16 | 0x92
        RID_deltaTDeciDegree = 400,       // int16 | 0x93
        RID_T2DeciDegree = 399,       // uint16 | 0x94
        RID_T1DeciDegree = 398,       // uint16 | 0x95
        RID_T4 = 122,      // uint16 | 0x96
        RID_T3 = 88,       // uint16 | 0x97
        RID_dT1T2 = 89,     // int16 | 0x98
        RID_T2 = 87,      // uint16 | 0x99
        RID_T1 = 86,      // uint16 | 0x9A
        RID_Power1MaxDate_Month = 142,      // uint8 | 0x9B
        RID_Power1MaxDate_Year = 127,     // uint8 | 0x9C
        RID_Power1MinDate_Month = 144,      // uint8 | 0x9D
        RID_Power1MinDate_Year = 129,     // uint8 | 0x9E
        RID_Power1MaxTime_Month = 389,      // time_of_day_t | 0x9F
        RID_Power1MaxTime_Year = 385,     // time_of_day_t | 0xA0
        RID_Power1MinTime_Month = 390,      // time_of_day_t | 0xA1
        RID_Power1MinTime_Year = 386,     // time_of_day_t | 0xA2
        RID_Power1Max_Month = 143,      // uint16 | 0xA3
        RID_Power1Max_Year = 128,     // uint16 | 0xA4
        RID_Power1Min_Month = 145,      // uint16 | 0xA5
        RID_Power1Min_Year = 130,     // uint16 | 0xA6
        RID_Power1 = 80,      // uint16 | 0xA7
        RID_Flow1MaxDate_Month = 138,       // uint8 | 0xA8
        RID_Flow1MaxDate_Year = 123,      // uint8 | 0xA9
        RID_Flow1MinDate_Month = 140,       // uint8 | 0xAA
        RID_Flow1MinDate_Year = 125,      // uint8 | 0xAB
        RID_Flow1MaxTime_Month = 387,       // time_of_day_t | 0xAC
        RID_Flow1MaxTime_Year = 383,      // time_of_day_t | 0xAD
        RID_Flow1MinTime_Month = 388,       // time_of_day_t | 0xAE
        RID_Flow1MinTime_Year = 384,      // time_of_day_t | 0xAF
        RID_Flow1Max_Month = 139,       // uint16 | 0xB0
        RID_Flow1Max_Year = 124,      // uint16 | 0xB1
        RID_Flow1Min_Month = 141,       // uint16 | 0xB2
        RID_Flow1Min_Year = 126,      // uint16 | 0xB3
        RID_Flow2 = 75,     // uint16 | 0xB4
        RID_Flow1 = 74,     // uint16 | 0xB5
        RID_T2AvgAutoInt = 230,     // uint16 | 0xB6
        RID_T1AvgAutoInt = 229,     // uint16 | 0xB7
        RID_V1_AutoInt = 337,     // uint24 | 0xB8
        RID_A2Autoint = 402,      // uint16 | 0xB9
        RID_A1Autoint = 401,      // uint16 | 0xBA
        RID_E3OutletHighRes_AutoInt = 336,      // uint24 | 0xBB
        RID_E3InletHighRes_AutoInt = 335,      // uint24 | 0xBC
        RID_E1OutletHighRes_AutoInt = 334,      // uint24 | 0xBD
        RID_E1InletHighRes_AutoInt = 333,       // uint24 | 0xBE
        RID_E1HighRes_AutoInt = 331,      // uint32 | 0xBF
        RID_E3HighRes_AutoInt = 332,      // uint32 | 0xC0
        RID_V1HighRes = 239,      // uint32 | 0xC1
        RID_E3HighRes = 267,      // uint32 | 0xC2
        RID_E1HighRes = 266,      // uint32 | 0xC3
        /// <summary>
        /// uint64 registers need a long or ulong. Reading into int truncates them.
        /// </summary>
        RID_V1Verification64bit = 560,      // uint64 | 0xC4
        /// <summary>
        /// Ids 480 and 481 mean pulse figures in MC603 and verification counters here.
        /// </summary>
        RID_E3Verification64bit = 481,      // uint64 | 0xC5
        RID_E1Verification64bit = 480,      // uint64 | 0xC6
        RID_V1extraDigit = 622,     // uint8 | 0xC7
        RID_E3extraDigit = 623,     // uint8 | 0xC8
        RID_E1extraDigit = 624,     // uint8 | 0xC9
        RID_M4 = 617,     // uint24 | 0xCA
        RID_M3 = 616,     // uint24 | 0xCB
        RID_M2 = 73,      // uint16 | 0xCC
        RID_M1 = 72,      // uint16 | 0xCD
        RID_dV = 180,     // uint24 | 0xCE
        RID_cV = 181,     // uint24 | 0xCF
        RID_V2 = 69,      // uint16 | 0xD0
        RID_TA4 = 362,      // uint16 | 0xD1
        RID_TA3 = 65,     // uint16 | 0xD2
        RID_TA2 = 64,     // uint16 | 0xD3
        RID_dE = 178,     // uint16 | 0xD4
        RID_cE = 179,     // uint16 | 0xD5
        RID_E16 = 615,      // uint24 | 0xD6
        RID_E15 = 614,      // uint24 | 0xD7
        RID_E14 = 613,      // uint24 | 0xD8
        RID_E13 = 612,      // uint24 | 0xD9
        RID_E12 = 611,      // uint24 | 0xDA
        RID_E11 = 474,      // int24 | 0xDB
        RID_E10 = 473,      // int24 | 0xDC
        RID_E9 = 110,     // uint32 | 0xDD
        RID_E8 = 97,      // uint32 | 0xDE
        RID_E7 = 96,      // uint32 | 0xDF
        RID_E6 = 95,      // uint32 | 0xE0
        RID_E5 = 62,      // uint32 | 0xE1
        RID_E4 = 61,      // uint32 | 0xE2
        RID_E2 = 94,      // uint32 | 0xE3
        RID_A2 = 365,     // uint16 | 0xE4
        RID_A1 = 364,     // uint16 | 0xE5
        RID_V1 = 68,      // uint24 | 0xE6
        RID_E3 = 63,      // uint24 | 0xE7
        RID_E1 = 60,      // uint24 | 0xE8
        RID_DispSegTest = 159,      // uint8 | 0xE9
        RID_LoopStop = 273,     // uint8 | 0xEA
        RID_EndSetup = 272,     // uint8 | 0xEB
        RID_Module = 370,     // uint32 | 0xEC
        RID_Module2 = 457,      // uint32 | 0xED
        RID_Module3 = 584,      // uint32 | 0xEE
        RID_Module4 = 585,      // uint32 | 0xEF
        RID_InstalledModules = 619,     // uint16 | 0xF0
        RID_SupplyMode = 626,     // uint8 | 0xF1
        RID_MBusAdrSecModule4 = 630,      // uint8 | 0xF2
        RID_MBusAdrPriModule4 = 629,      // uint8 | 0xF3
        RID_MBusAdrSecModule3 = 628,      // uint8 | 0xF4
        RID_MBusAdrPriModule3 = 627,      // uint8 | 0xF5
    }
}
