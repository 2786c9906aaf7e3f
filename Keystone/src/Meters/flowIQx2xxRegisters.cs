namespace Keystone.Meters
{
    /// <summary>
    /// Register ids for this water meter family. They include the meter registers plus the module
    /// registers at the end.
    /// </summary>
    public enum flowIQx2xxRegisters
    {
        RID_AmbientTempHighLimit = 461,       // int16 | 0x01
        RID_AmbientTempLowLimit = 462,       // int16 | 0x02
        RID_ASICResetCounter = 464,       // uint8 | 0x03
        RID_BatteryWarrantyReduction = 482,       // uint8 | 0x04
        RID_BurstFlowLimit = 460,       // uint32 | 0x05
        RID_ButtonPressCounter = 454,       // uint8 | 0x06
        RID_ButtonState = 455,       // uint8 | 0x07
        RID_CapSenseValue = 432,       // uint16 | 0x08
        RID_CheckSum1 = 154,       // uint8 | 0x09
        RID_ClearLogs = 232,       // uint8 | 0x0A
        RID_Clock = 1002,      // uint8 | 0x0B
        RID_ConfigChangeCnt = 222,       // uint8 | 0x0C
        RID_ConfigCounter = 341,       // uint8 | 0x0D
        RID_ConfigNo1 = 153,      // uint32 | 0x0E
        RID_ConfigNo2 = 168,      // uint32 | 0x0F
        RID_ConfigNo3 = 228,      // uint32 | 0x10
        RID_ConfigNo4 = 368,      // uint32 | 0x11
        RID_ConfigRecRemaining = 291,       // uint8 | 0x12
        RID_ConsumptionType = 352,      // uint8 | 0x13
        RID_Date = 1003,      // uint8 | 0x14
        RID_DEK = 248,     // uint8 | 0x15
        RID_DispBitMap = 255,       // char [5] | 0x16
        RID_DynamicTypeNo = 378,      // char [7] | 0x17
        RID_EndSetup = 272,     // uint8 | 0x18
        RID_Flow1 = 74,     // uint16 | 0x19
        RID_Flow1Max_Day = 241,       // uint16 | 0x1A
        RID_Flow1Max_Hour = 440,      // uint16 | 0x1B
        RID_Flow1Max_Month = 139,       // uint16 | 0x1C
        RID_Flow1Max_Year = 124,      // uint16 | 0x1D
        RID_Flow1MaxClock_Day = 484,      // uint8 | 0x1E
        RID_Flow1MaxClock_Hour = 439,       // uint8 | 0x1F
        RID_Flow1MaxDate_Month = 138,       // uint8 | 0x20
        RID_Flow1MaxDate_Year = 123,      // uint8 | 0x21
        RID_Flow1MaxTime_Day = 445,       // uint16 | 0x22
        RID_Flow1MaxTime_Hour = 443,      // uint16 | 0x23
        RID_Flow1MaxTime_Month = 387,       // time_of_day_t | 0x24
        RID_Flow1MaxTime_Year = 383,      // time_of_day_t | 0x25
        RID_Flow1Min_Day = 242,       // uint16 | 0x26
        RID_Flow1Min_Hour = 442,      // uint16 | 0x27
        RID_Flow1Min_Month = 141,       // uint16 | 0x28
        RID_Flow1Min_Year = 126,      // uint16 | 0x29
        RID_Flow1MinClock_Day = 485,      // uint8 | 0x2A
        RID_Flow1MinClock_Hour = 441,       // uint8 | 0x2B
        RID_Flow1MinDate_Month = 140,       // uint8 | 0x2C
        RID_Flow1MinDate_Year = 125,      // uint8 | 0x2D
        RID_Flow1MinTime_Day = 446,       // uint16 | 0x2E
        RID_Flow1MinTime_Hour = 444,      // uint16 | 0x2F
        RID_Flow1MinTime_Month = 388,       // time_of_day_t | 0x30
        RID_Flow1MinTime_Year = 384,      // time_of_day_t | 0x31
        RID_FlowAdjustEventBits = 503,      // uint16 | 0x32
        RID_FlowAdjustPoint1 = 487,       // uint16 | 0x33
        RID_FlowAdjustPoint10 = 496,      // uint16 | 0x34
        RID_FlowAdjustPoint11 = 497,      // uint16 | 0x35
        RID_FlowAdjustPoint12 = 498,      // uint16 | 0x36
        RID_FlowAdjustPoint13 = 499,      // uint16 | 0x37
        RID_FlowAdjustPoint14 = 500,      // uint16 | 0x38
        RID_FlowAdjustPoint15 = 501,      // uint16 | 0x39
        RID_FlowAdjustPoint2 = 488,       // uint16 | 0x3A
        RID_FlowAdjustPoint3 = 489,       // uint16 | 0x3B
        RID_FlowAdjustPoint4 = 490,       // uint16 | 0x3C
        RID_FlowAdjustPoint5 = 491,       // uint16 | 0x3D
        RID_FlowAdjustPoint6 = 492,       // uint16 | 0x3E
        RID_FlowAdjustPoint7 = 493,       // uint16 | 0x3F
        RID_FlowAdjustPoint8 = 494,       // uint16 | 0x40
        RID_FlowAdjustPoint9 = 495,       // uint16 | 0x41
        RID_FlowAdjustUserID = 502,       // uint16 | 0x42
        RID_GPK1 = 249,       // uint8 | 0x43
        RID_GPK2 = 250,       // uint8 | 0x44
        RID_GPK3 = 251,       // uint8 | 0x45
        RID_GPK4 = 252,       // uint8 | 0x46
        /// <summary>
        /// RID_HR is uint32 here but uint8 in the MC603 and MC803 lists, so decoding width depends
        /// on the family.
        /// </summary>
        RID_HR = 1004,     // uint32 | 0x47
        RID_IncConfigChangeCnt = 231,       // uint8 | 0x48
        RID_Info = 99,      // char [1] | 0x49
        RID_InfoBitsHourCounter = 409,       // uint16 | 0x4A
        RID_InfoEvent = 113,       // uint8 | 0x4B
        /// <summary>
        /// RID_InfoHR is uint16 here and uint8 in the heat meter lists.
        /// </summary>
        RID_InfoHR = 175,       // uint16 | 0x4C
        RID_IntegrationCounter = 343,       // uint8 | 0x4D
        RID_InternalNo = 1030,      // uint8 | 0x4E
        RID_IntervalLoggerDataQuality = 338,      // uint8 | 0x4F
        RID_IRTransmitCounter = 465,       // uint16 | 0x50
        RID_LastConfigurationSource = 394,      // uint8 | 0x51
        RID_LeakVolumenLimit = 459,       // uint32 | 0x52
        RID_LegalLock = 237,       // uint8 | 0x53
        RID_LogCounter = 344,       // uint8 | 0x54
        RID_LoopStop = 273,     // uint8 | 0x55
        RID_MaxMainLoopExecutionTime = 456,       // uint16 | 0x56
        RID_MBusAdrPri = 184,       // uint8 | 0x57
        RID_MBusAdrSec = 185,       // uint8 | 0x58
        RID_MBusPriAddrOfReqInterface = 391,      // uint8 | 0x59
        RID_MBusSecAddrOfReqInterface = 392,      // uint8 | 0x5A
        RID_MBusVersion = 353,      // uint8 | 0x5B
        RID_MeterMainSubType = 404,     // uint8 | 0x5C
        RID_MeterNo1 = 1010,      // uint8 | 0x5D
        RID_MeterNo2 = 112,       // uint8 | 0x5E
        RID_MeterType = 1005,     // char [3] | 0x5F
        RID_OperationState = 1032,      // uint8 | 0x60
        RID_OpticalEyeStatus = 244,       // uint8 | 0x61
        RID_PowerUpCounter = 463,       // uint16 | 0x62
        RID_QPAvgTime = 268,      // uint16 | 0x63
        /// <summary>
        /// Id 410 (reset cause) also appears in the Mt-U and bridge enums.
        /// </summary>
        RID_ResetCause = 410,       // uint16 | 0x64
        RID_RFBytesInPackageAVG = 470,      // uint16 | 0x65
        RID_RFBytesInPackageMax = 471,      // uint16 | 0x66
        RID_RFBytesInPackageMaxCount = 472,       // uint16 | 0x67
        RID_RFPowerAVG = 467,       // uint16 | 0x68
        RID_RFPowerMax = 468,       // uint16 | 0x69
        RID_RFPowerMaxCount = 469,       // uint16 | 0x6A
        RID_RFStatus = 238,       // uint8 | 0x6B
        RID_RFTransmitCounter = 466,       // uint16 | 0x6C
        RID_sequenceCurrent = 395,      // uint16 | 0x6D
        RID_SerialNo = 1001,      // uint8 | 0x6E
        RID_SetupTimeLeft = 282,      // uint16 | 0x6F
        RID_ShipMode = 288,     // uint8 | 0x70
        RID_SWDDownloadingPartyID = 376,      // uint8 | 0x71
        RID_SWDOldSWRevision = 374,       // uint8 | 0x72
        RID_SWDStatusOfOperation = 375,       // uint8 | 0x73
        RID_SWRevision = 346,       // uint8 | 0x74
        RID_TamperStatus = 509,     // uint16 | 0x75
        /// <summary>
        /// Ambient and media temperatures are signed int16, so below-zero readings are valid.
        /// </summary>
        RID_TempAmbientAvgDay = 305,        // int16 | 0x76
        RID_TempAmbientAvgHour = 438,       // int16 | 0x77
        RID_TempAmbientAvgMonth = 302,      // int16 | 0x78
        RID_TempAmbientAvgYear = 452,       // int16 | 0x79
        RID_TempAmbientInstant = 299,       // int16 | 0x7A
        RID_TempAmbientMaxDay = 304,       // int16 | 0x7B
        RID_TempAmbientMaxHour = 437,      // int16 | 0x7C
        RID_TempAmbientMaxMonth = 301,      // int16 | 0x7D
        RID_TempAmbientMaxYear = 451,      // int16 | 0x7E
        RID_TempAmbientMinDay = 303,       // int16 | 0x7F
        RID_TempAmbientMinHour = 436,      // int16 | 0x80
        RID_TempAmbientMinMonth = 300,      // int16 | 0x81
        RID_TempAmbientMinYear = 450,      // int16 | 0x82
        RID_TempAvgTime = 530,      // uint8 | 0x83
        RID_TempMediaAvgDay = 298,      // int16 | 0x84
        RID_TempMediaAvgHour = 435,       // int16 | 0x85
        RID_TempMediaAvgMonth = 295,        // int16 | 0x86
        RID_TempMediaAvgYear = 449,       // int16 | 0x87
        RID_TempMediaInstant = 292,       // int16 | 0x88
        RID_TempMediaMaxDay = 297,       // int16 | 0x89
        RID_TempMediaMaxHour = 434,      // int16 | 0x8A
        RID_TempMediaMaxMonth = 294,      // int16 | 0x8B
        RID_TempMediaMaxYear = 448,      // int16 | 0x8C
        RID_TempMediaMinDay = 296,       // int16 | 0x8D
        RID_TempMediaMinHour = 433,      // int16 | 0x8E
        RID_TempMediaMinMonth = 293,       // int16 | 0x8F
        RID_TempMediaMinYear = 447,      // int16 | 0x90
        RID_TestRegister = 453,       // uint8 | 0x91
        RID_TestTimeLeft = 289,     // uint16 | 0x92
        RID_Time = 348,     // uint8 | 0x93
        RID_TimeInSeconds = 516,       // uint32 | 0x94
        RID_TimeStampCalculation = 349,       // time_of_day_t | 0x95
        RID_TimeStampCurrent = 350,       // time_of_day_t | 0x96
        RID_TypeNo = 254,      // char [7] | 0x97
        RID_UK1 = 245,      // uint8 | 0x98
        RID_UK2 = 246,      // uint8 | 0x99
        RID_UK3 = 247,      // uint8 | 0x9A
        RID_UniversalMeterID = 279,       // uint16 | 0x9B
        RID_UsedStack = 429,      // uint16 | 0x9C
        RID_V1 = 68,     // uint24 | 0x9D
        RID_V1HighRes = 239,      // uint32 | 0x9E
        RID_V1Reverse = 243,      // uint32 | 0x9F
        RID_WaterInfoBits = 458,      // uint16 | 0xA0
        RID_XDay_Month1 = 329,      // uint8 | 0xA1
        RID_XDay_Month2 = 330,      // uint8 | 0xA2
        RID_XDay_Year1 = 327,       // uint8 | 0xA3
        RID_XDay_Year2 = 328,       // uint8 | 0xA4
        RID_BurstFlowLimitPercent = 564,       // uint16 | 0xA5
        RID_LeakVolumenLimitPercent = 563,       // uint16 | 0xA6
        /// <summary>
        /// The module registers share numbers with meter registers here: 1030 equals
        /// RID_InternalNo, 346 equals RID_SWRevision, 1001 equals RID_SerialNo. The enum cannot
        /// tell meter from module by value, and Enum.GetName on these numbers may return either
        /// name, so the caller must know which device is being addressed.
        /// </summary>
        RID_ModuleConfigNo = 393,      // uint32 | 0xA7
        RID_ModuleInternalNo = 1030,       // uint24 | 0xA8
        RID_ModuleSWRevision = 346,       // uint8 | 0xA9
        /// <summary>
        /// uint4 is narrower than a byte, so decoding must mask it out of a larger field.
        /// </summary>
        RID_ModuleSerialNo = 1001,       // uint4 | 0xAA
    }
}
