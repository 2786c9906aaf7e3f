/*
 * Gives each ready4G bridge register a numeric ID, so casting a member to int yields the ID. Nine
 * of the first ten reuse the number that the MC603, MC803 or flowIQ enums give the same name, such
 * as SerialNo at 1001, so equal names across these enums share one ID.
 */
namespace Keystone.Meters
{
    // ready4G bridge register IDs
    public enum READy4GBridgeRegisters
    {
        /// <summary>
        /// 6153 appears in no other register enum in this document.
        /// </summary>
        RID_AllowedUploadCount = 6153,
        RID_InternalNo = 1030,
        RID_LegalLock = 237,
        RID_MeterMainSubType = 404,
        RID_OperationState = 1032,
        RID_ResetCause = 410,
        RID_SerialNo = 1001,
        RID_SWRevision = 346,
        RID_Time = 348,
        RID_TypeNo = 254,
        /// <summary>
        /// The IDs run from 7500 to 7517 with no gaps, and each trailing comment names that
        /// register's value type.
        /// </summary>
        RID_ManufactorID = 7500,        // Unt16
        RID_DataTransportInterval = 7501,   // HourMinuteTimeSpan
        RID_DataTransportTimeOfDay = 7502,  // HourMinuteTimeSpan
        RID_APN_name = 7503,        // String
        RID_APN_User_name = 7504,   // String
        RID_APN_User_Password = 7505,   // String
        RID_Endpoint_url = 7506,    // String
        RID_Endpoint_IP = 7507,     // String
        RID_Endpoint_port_number = 7508,   // Uint16
        RID_Tele_network_generation_priority = 7509,  // Tele_network_generation_priority
        RID_Roaming_selection = 7510,   // Roaming_selection
        RID_Force_to_use_specific_telenetwork_if_manual_roaming = 7511,   // Force_to_use_specific_telenetwork_if_manul_roaming
        RID_Wireless_M_Bus_device_type = 7512,    // WirelessMBusDevChoice
        RID_Wireless_M_Bus_version_id = 7513,   // WirelessMBusVersionNo
        RID_Transmission_output_power = 7514,    // RFTransmitPowers
        RID_Initial_access_interval = 7515,     // Uint16
        RID_Secure_access_interval = 7516,      // Uint16
        RID_Secure_access_timeout = 7517,   // Uint16
        
    }
}
