/*
 * Lists the command codes used at the application layer as int-backed enum values. The codes from
 * 0x01 to 0x28 each fit in one byte. Most later groups, such as the RfTest, Verifikation,
 * FileDownload and GetLog members, share a low byte and differ only in the byte above it. Unknown
 * is 0, so a default Command value is Unknown.
 */
namespace Keystone.Protocol.Apl
{
    /// <summary>
    /// The underlying type is int, not byte. Narrowing a member to a byte keeps only its low byte,
    /// so FileUploadFirmwareData (0x21F) would become 0x1F, the same byte that
    /// FileUploadOpenSession (0x11F) gives.
    /// </summary>
    public enum Command
    {
        Unknown = 0x00,
        GetType = 0x01,
        GetSerialNo = 0x02,
        WriteEeprom = 0x03,
        ReadEeprom = 0x04,
        ReadRam = 0x05,
        WriteRam = 0x06,
        Reset = 0x07,
        ProductionInit = 0x08,
        SetClock = 0x09,
        WriteEepromExtended = 0x0A,
        ReadEepromExtended = 0x0B,
        /// <summary>
        /// There is no member at 0x0C, so a received 0x0C converts to a Command with no name.
        /// </summary>
        GetInternalAdr = 0x0D,
        WriteEepromBlock = 0x0E,
        ReadEepromBlock = 0x0F,
        GetRegister = 0x10,
        PutRegister = 0x11,
        WriteTestData = 0x20,

        /// <summary>
        /// All six FileUpload members end in 0x1F and differ above it; FileUploadVerifyData is
        /// 0x101F, for example, with 0x10 above that low byte.
        /// </summary>
        FileUploadOpenSession = 0x11f,
        FileUploadFirmwareData = 0x21f,
        FileUploadVerifyData = 0x101f,
        FileUploadExecuteSelfProgramming = 0x111f,
        FileUploadStatusProbe = 0xfe1f,
        FileUploadAbort = 0xff1f,
 
        /// <summary>
        /// AutoIntegrate is the plain 0x22, while AntennaTest (0x2022) and HLCVoltageTest (0x9622)
        /// carry the same low byte with a nonzero byte above it.
        /// </summary>
        AutoIntegrate = 0x22,
        AntennaTest = 0x2022,
        HLCVoltageTest = 0x9622,
        AutoIntegrateCalculation = 0x23,
        HighResUpdated = 0x24,
        PowerTest = 0x27,
        ProductionRest = 0x28,
        /// <summary>
        /// The RfTest members all end in 0x41, with 0x01 to 0x04 and then 0x08 above it.
        /// </summary>
        RfTestInitCalibrate = 0x141,
        RfTestSendCarrier = 0x241,
        RfTestSendPulses = 0x341,
        RfTestPowerDown = 0x441,
        RfTestSendDataPackage = 0x841,
        FlowAdjustmentSetAdjustment = 0x142,
        FlowAdjustmentReadAdjustment = 0x242,
        FlowAdjustmentSetLegalEvent = 0x342,
        FlowAdjustmentReadLegelEvent = 0x442,
        /// <summary>
        /// The Verifikation members all end in 0x43; above it they run from 0x01 to 0x0C, then 0x10
        /// and 0x16.
        /// </summary>
        VerifikationPulseSetup = 0x143,
        VerifikationPulseValueSync = 0x243,
        VerifikationPulseValueAsync = 0x343,
        VerifikationGetRegisterImmediately = 0x443,
        VerifikationTempAutoAdjust = 0x543,
        VerifikationTempAutoPerfrom = 0x643,
        VerifikationCheckFlowCorrection = 0x743,
        VerifikationDefaultInit = 0x843,
        VerifikationSelfTest = 0x943,
        VerifikationCalibrateMeterTemperature = 0xa43,
        VerifikationPulseOutTest = 0xb43,
        VerifikationClearSWDownloadLogs = 0xc43,
        VerifikationWriteRam = 0x1043,
        VerifikationFlowSignalCondition = 0x1643,
        GetInventory = 0x546,
        StartAutoDetectCCC = 0x646,
        /// <summary>
        /// The FileDownload members all end in 0x47, with 0x01 to 0x05, 0x10 and 0x11 above it and
        /// AbortDownload at 0xFF. The leading zero in 0x0247 does not change the value.
        /// </summary>
        FileDownloadGetNonce = 0x147,
		FileDownloadAuthenticate =  0x0247,
        FileDownloadFilePrepare = 0x0347,
        FileDownloadFileWrite = 0x0447,
        FileDownloadSwitchBaudRate = 0x0547,
        FileDownloadFileVerifyData = 0x1047,
        FileDownloadFileExecuteProgramming = 0x1147,
        FileDownloadAbortDownload = 0xff47,
   
        ReadFlash = 0x51,
        WriteFlash = 0x52,
        GetHistRegisters = 0x62,
        GetHistHourHour = 0x63,
        GetHistYearDate = 0x64,
        GetHistMonthData = 0x65,
        GetHistDayData = 0x66,
        GetHistInfoData = 0x67,
        SetXday = 0x68,
        GetPressureEvents = 0x69,
        Set2400Baud = 0x70,
        SetInA = 0x71,
        SetInB = 0x72,
        StartTemp = 0x74,
        SetDispCALL = 0x75,
        SetDispOK = 0x76,
        AutoInteg = 0x77,
        ReadAlarm = 0x78,
        SetP1P2 = 0x79,
        GetRTC = 0x7A,
        ClrAlarm = 0x80,
        GetLogTimePresent = 0xa0,
        GetLogLastPresent = 0xa1,
        GetLogIdPresent = 0xa2,
        GetLogTimePast = 0xa3,
        /// <summary>
        /// The GetLog and SetHideLoggers members from here share the low byte 0xB8, and the
        /// histogram members share 0x48.
        /// </summary>
        GetLogConfiguration = 0x5b8,
        GetLogIdPastsAbs = 0x6b8,
        GetLogLastEntryPastAbs = 0x7b8,
        GetLogId = 0x8b8,
        GetLogNextFormat = 0x9b8,
        SetHideLoggers = 0xbb8,
        GetHistogramValues = 0x148,
        GetHistogramLimits = 0x248,
        ClrHistogram = 0x348,
        SetRegisterFormat = 0x1c7,
        SetThreeWireTimingParameters = 0x2c7,
        GetThreeWireTimingParameters = 0x3c7,
        /// <summary>
        /// These last four end in 0xC7 with 0xA1 to 0xA4 above it, apart from the three before
        /// them, which use 0x01 to 0x03.
        /// </summary>
        SetExpectedEncodedOutputId = 0xa1c7,
        GetExpectedEncodedOutputId = 0xa2c7,
        SetStaticMtuReadingId = 0xa3c7,
        GetStaticMtuReadingId = 0xa4c7,
    }
}
