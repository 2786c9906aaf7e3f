/*
 * Supplies logger settings as two separate answers: a serial-number flag fixed at construction,
 * and a fixed catalogue of ClsRegister entries to read. The constructor stores the flag in a
 * readonly field, UseSerialNo hands it back, and RegisterList builds and returns a fresh list on
 * each call. The flag plays no part in building the list, so register 60 is included whether the
 * flag is true or false. Many numbers above 100000 come straight after a base number they exceed
 * by a whole multiple of 100000, such as 68 then 100068, or 139 followed by 100139, 200139, 300139
 * and 400139. Beyond constructing the object, the calls need no particular order.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView
{
    //Return predefined list of registers. 
    //Стандартный список ролей для выборки
    public class ClsRegisterList : ILoggerSettings
    {
        /// <summary>
        /// Readonly, so it can only be assigned in the constructor; every later UseSerialNo call on
        /// the same instance reports the value given at construction, and the only way to get the
        /// other value is to build a new ClsRegisterList.
        /// </summary>
        readonly bool _useSerialNo;
        /// <summary>
        /// Any bool is accepted and nothing is validated; instances built with true and with false
        /// return lists with the same entries, because only UseSerialNo reads the stored value.
        /// </summary>
        public ClsRegisterList(bool useSerialNo)
        {
            // The only assignment of the field; a bool is a value type, so the instance keeps its
            // own copy and later changes to the caller's variable do not affect it.
            _useSerialNo = useSerialNo;
        }

        /// <summary>
        /// Returns the stored flag with no work or side effects, so it can be called any number of
        /// times and in any order relative to RegisterList.
        /// </summary>
        public bool UseSerialNo()
        {
            return _useSerialNo;
        }

        //All register roles listed
        public List<ClsRegister> RegisterList()
        {
            // A new list is allocated and filled on every call, so each caller owns its copy and
            // may add, remove or reorder entries without affecting later calls, at the cost of a
            // full rebuild each time. Entries keep the order written here, which is not numeric
            // order (60, 94, 63, 61 and so on). Four constructor shapes appear: a bare number; a
            // number plus 0xB0; a number, a register type and 0xB0 (only 100099); and a number, a
            // register type, a ushort list or null, then 0 and 63. Only 153, 100153 and 200153
            // pass a non-null list.
            return new List<ClsRegister>
            {
                new ClsRegister(60), //ID_ROLE_SERIAL_NUMBER
                new ClsRegister(94), //ID_ROLE_DEVICE_STATE_WORD

                new ClsRegister(63), //ID_ROLE_ERASE_CODE
                new ClsRegister(61), // ID_ROLE_DATE_TIME
                new ClsRegister(62), // ID_ROLE_VERSION
                new ClsRegister(95), // ID_ROLE_COMM_TIMEOUT
                new ClsRegister(96), // ID_ROLE_COMM_AUTH
                new ClsRegister(97), // ID_ROLE_TIMEZONE

                new ClsRegister(110), // ID_ROLE_UTC_OFFSET

                new ClsRegister(473), // ID_ROLE_ALLOW_CERT_ERASE
                new ClsRegister(474), // ID_ROLE_STORAGE_MIDNIGHT_INTERVAL_END
                new ClsRegister(611), // ID_ROLE_MIDNIGHT_DAY
                new ClsRegister(612), // ID_ROLE_MIDNIGHT_MONTH
                new ClsRegister(613), // ID_ROLE_RTC_BACKUP_ENABLE

                new ClsRegister(614), // ID_ROLE_DISPLAY_TEST_ON_DURATION
                new ClsRegister(615), // ID_ROLE_RF_CVM_LIMIT

                new ClsRegister(178), // ID_ROLE_ACCU_KILL_SWITCH
                new ClsRegister(179), // ID_ROLE_ACCU_LIFETIME
                new ClsRegister(180), // ID_ROLE_ACCU_WARN_THRESHOLD
                new ClsRegister(181), // ID_ROLE_ACCU_TEST

                new ClsRegister(364), // ID_ROLE_C_SENSR_START_DATE
                new ClsRegister(365), // ID_ROLE_D_SENSR_START_DATE

                new ClsRegister(64), // ID_ROLE_ACTUAL_RECORDED_DATE
                new ClsRegister(65), // ID_ROLE_INTERVALS_COUNT
                new ClsRegister(362), // ID_ROLE_CUMULATIVE_INTERVAL_COUNTER

                new ClsRegister(68), // ID_ROLE_COLD_REDUCE_START COUNTER
                new ClsRegister(100068, 0xB0),
                new ClsRegister(69), // ID_ROLE_HOT_FLOW_VOLUME
                new ClsRegister(257), // ID_ROLE_HOT_STORAGE_AVG_POWER
                new ClsRegister(259), // ID_ROLE_HOT COOL_FLOW_TSTAMP

                new ClsRegister(84), // ID_ROLE_POSITIVE_ENERGY
                new ClsRegister(100084),
                new ClsRegister(85), // ID_ROLE_NEGATIVE_ENERGY
                new ClsRegister(100085),
                new ClsRegister(224), // ID_ROLE_POSITIVE_ACTIVE_POWER
                new ClsRegister(225), // ID_ROLE_NEGATIVE_ACTIVE_POWER
                new ClsRegister(72), // ID_ROLE_FLOW
                new ClsRegister(73), // ID_ROLE_POWER

                new ClsRegister(616), // ID_ROLE_TEMPERATURE_HOT_AVG
                new ClsRegister(617), // ID_ROLE_TEMPERATURE_COLD_AVG

                new ClsRegister(1004), // ID_ROLE_VOLUME_COUNTER
                new ClsRegister(101004, 0xB0), // ID_ROLE_VOLUME_COUNTER
                new ClsRegister(201004), // ID_ROLE_VOLUME_COUNTER

                new ClsRegister(175), // ID_ROLE_ANALOG_OUTPUT_VALUE
                new ClsRegister(113), // ID_ROLE_MACHINE_STATE_WORD

                new ClsRegister(99, ClsRegister.EnumRegisterType.IsString, null, 0, 63), //LANG_ASCII_7
                new ClsRegister(100099, ClsRegister.EnumRegisterType.IsString, 0xB0),// LANG_ASCII_7
                new ClsRegister(200099, ClsRegister.EnumRegisterType.IsString, null, 0, 63), //LANG_ASCII_7
                new ClsRegister(369, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ID_ROLE_TERM_SW_REV_STRING

                new ClsRegister(123, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63),  // DLMS_TIMESTAMP ID_ROLE_COLD_DEC_START_DATE
                new ClsRegister(383, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63),  // DLMS_TIMESTAMP_LONG ID_ROLE_COLD_DEC_PWRFAIL_DATE
                new ClsRegister(124), // Uint32 ID_ROLE_COLD_DEC_COUNTER
                new ClsRegister(100124, ClsRegister.EnumRegisterType.IsFlowMC21, null, 0, 63), // FT3_TYPE_LOOP_FLOW
                new ClsRegister(125, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COLD_INC_START_DATE
                new ClsRegister(384, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COLD_INC_PWRFAIL_DATE
                new ClsRegister(126), // Uint32 ID_ROLE_COLD_INC_COUNTER
                new ClsRegister(100126, ClsRegister.EnumRegisterType.IsFlowMC21, null, 0, 63), // FT3_TYPE_LOOP_FLOW
                new ClsRegister(127, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_HOT_DEC_START_DATE
                new ClsRegister(385, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_HOT_DEC_PWRFAIL_DATE
                new ClsRegister(128), // Uint32 ID_ROLE_HOT_DEC_COUNTER
                new ClsRegister(129, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_HOT_INC_START_DATE
                new ClsRegister(386, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_HOT_INC_PWRFAIL_DATE
                new ClsRegister(130), // Uint32 ID_ROLE_HOT_INC_COUNTER
                new ClsRegister(138, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COOL_INC_START_DATE
                new ClsRegister(100138, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COOL_INC_START_DATE
                new ClsRegister(387, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COOL_INC_PWRFAIL_DATE
                new ClsRegister(139), // Uint32 ID_ROLE_COOL_INC_COUNTER
                new ClsRegister(100139, ClsRegister.EnumRegisterType.IsFlowMC21, null, 0, 63), // FT3_TYPE_LOOP_FLOW
                new ClsRegister(200139),
                new ClsRegister(300139, 0xB0),
                new ClsRegister(400139, 0xB0),
                new ClsRegister(140, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COOL_DEC_START_DATE
                new ClsRegister(100140, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COOL_DEC_START_DATE
                new ClsRegister(388, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_COOL_DEC_PWRFAIL_DATE
                new ClsRegister(141), // Uint32 ID_ROLE_COOL_DEC_COUNTER
                new ClsRegister(100141, ClsRegister.EnumRegisterType.IsFlowMC21, null, 0, 63), // FT3_TYPE_LOOP_FLOW
                new ClsRegister(200141), // Uint16
                new ClsRegister(142, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_POS_ENERGY_START_DATE
                new ClsRegister(100142, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_POS_ENERGY_START_DATE
                new ClsRegister(389, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_POS_ENERGY_START_DATE
                new ClsRegister(143), // Uint32  ID_ROLE_POS_ENERGY
                new ClsRegister(100143), // FT3_TYPE_LOOP_FLOW
                new ClsRegister(144, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_NEG_ENERGY_START_DATE
                new ClsRegister(100144, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_NEG_ENERGY_START_DATE
                new ClsRegister(390, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_NEG_ENERGY_START_DATE
                new ClsRegister(145), // Uint32 ID_ROLE_NEG_ENERGY
                new ClsRegister(100145), // FT3_TYPE_LOOP_FLOW

                new ClsRegister(599, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_MEAS_INP1_START_DATE
                new ClsRegister(603), // LNG32 ID_ROLE_MEAS_INP1_ENERGY, ID_ROLE_MEAS_INP1_ENERGY,
                new ClsRegister(601, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_MEAS_INP3_START_DATE
                new ClsRegister(605), // LNG32 ID_ROLE_MEAS_INP3_ENERGY, ID_ROLE_MEAS_INP3_ENERGY,

                new ClsRegister(591, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_TA_START_DATE
                new ClsRegister(595), // LNG32 ID_ROLE_TA_ENERGY
                new ClsRegister(593, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_TB_START_DATE
                new ClsRegister(597), // LNG32 ID_ROLE_TB_ENERGY
                new ClsRegister(598, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_TC_START_DATE
                new ClsRegister(602), // LNG32 ID_ROLE_TC_ENERGY
                new ClsRegister(600, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_TD_START_DATE
                new ClsRegister(604), // LNG32 ID_ROLE_TD_ENERGY
                new ClsRegister(590, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_T4_START_DATE
                new ClsRegister(594), // LNG32 ID_ROLE_T4_ENERGY
                new ClsRegister(592, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // ID_ROLE_T5_START_DATE
                new ClsRegister(596), // LNG32 ID_ROLE_T5_ENERGY

                new ClsRegister(241), // LNG32 FP_REVERSE_FLOW_DETCTN_MAX_MIN_VOLUME
                new ClsRegister(100241, ClsRegister.EnumRegisterType.IsFlowMC21, null, 0, 63),// FT3_TYPE_LOOP_FLOW
                new ClsRegister(242), // LNG32 FP_REVERSE_POWER_DETCTN_MAX_MIN_VOLUME
                new ClsRegister(100242, ClsRegister.EnumRegisterType.IsFlowMC21, null, 0, 63),// FT3_TYPE_LOOP_FLOW

                new ClsRegister(371), // ACCURATE METER_VOLUME
                new ClsRegister(355), // INT32 ID_ROLE_VOLUME_MULTIPLIER; ACBU_GAMMA_OVERFLOW
                new ClsRegister(367), // NEG_ENERGY_MULTIPLIER
                new ClsRegister(379), // AVERAGE_TEMP_FWD
                new ClsRegister(380), // AVERAGE_TEMP_REV
                new ClsRegister(477), // AVG_VOL_FWD	DYNB_MINOR_REV
                new ClsRegister(635), // AVG_VOL_REV  DYNB_MAJOR_MAC
                new ClsRegister(381), // AVG_VOLTAGE_STORAGE  DYNB_PATCH_MAC
                new ClsRegister(382), // AVG_CURRENT_STORAGE  DYNB_MINOR_MAC
                new ClsRegister(478), // LAST_PWRFAIL_BY_MC21 DYNB_MINOR_METRO
                new ClsRegister(636), // FIRMWARE_BLOCK DYNB_MAJOR_METRO
                new ClsRegister(505), // PEAK_FWD_COLD_FLOW  
                new ClsRegister(506), // PEAK_REV_COLD_FLOW  
                new ClsRegister(507), // PEAK_FWD_HOT_FLOW
                new ClsRegister(508), // PEAK_REV_HOT_FLOW
                new ClsRegister(146), // LLVARW_CIV_FWDFLOW
                new ClsRegister(147), // LVARW_CIV_REVFLOW
                new ClsRegister(149), // LNG32 ID_ROLE_FILLING_NET_SAMPLETIME
                new ClsRegister(150), // ID_ROLE_FILLING_METHOD_FMT2  
                new ClsRegister(86), // ID_ROLE_OPER_FWD_VOLUME_GROSS
                new ClsRegister(100086),//ID_ROLE_OPER_FWD_VOLUME_GROSS
                new ClsRegister(200086, ClsRegister.EnumRegisterType.IsTemperatureMC602, null, 0, 63),
                new ClsRegister(87), // ID_ROLE_OPER_FWD_VOLUME_GROSS
                new ClsRegister(100087),//ID_ROLE_OPER_FWD_VOLUME_GROSS
                new ClsRegister(200087, ClsRegister.EnumRegisterType.IsTemperatureMC602, null, 0, 63),
                new ClsRegister(88), // ID_ROLE_OPER_FWD_VOLUME_GROSS
                new ClsRegister(100088),//ID_ROLE_OPER_FWD_VOLUME_GROSS
                new ClsRegister(200088, ClsRegister.EnumRegisterType.IsTemperatureMC602, null, 0, 63),
                new ClsRegister(122), // ID_ROLE_OPE_FWD_ENERGY
                new ClsRegister(89), // ID_ROLE_OPER_FWD_ENERGY
                new ClsRegister(91), // ID_ROLE_INTERVAL_FWD__ _VOLUME
                new ClsRegister(100091),//ID_ROLE_INTERVAL_FWD__ _VOLUME
                new ClsRegister(92), // ID_ROLE_INTERVAL_FWD__ _GROSS
                new ClsRegister(100092),//ID_ROLE_INTERVAL_FWD__ _GROSS
                new ClsRegister(74), // ID_ROLE_VELOCITY
                new ClsRegister(75), // ID_ROLE_RATE
                new ClsRegister(80), // ID_ROLE_VELOCITY_OF_SOUND
                new ClsRegister(372), // ID_ROLE_EVENTS
                new ClsRegister(345), // Double ID_ROLE_NEG_CMR_REVERSE_VOLUME

                new ClsRegister(153, ClsRegister.EnumRegisterType.IsString, new List<ushort> { 168, 228, 368 }, 0, 63), // ST_LANG_ASCII_7
                new ClsRegister(100153, ClsRegister.EnumRegisterType.IsString, new List<ushort> { 168 }, 0, 63),// ST_LANG_ASCII_7
                new ClsRegister(200153, ClsRegister.EnumRegisterType.IsString, new List<ushort> { 168, 228 }, 0, 63), // ST_LANG_ASCII_7
                new ClsRegister(618, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ST_LANG_ASCII_7
                new ClsRegister(346, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ID_ROLE_TERM_SW_REV_STRING
                new ClsRegister(222), // ID_ROLE_SPECIAL_TEST_STATUS

                new ClsRegister(374, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ID_ROLE_MEASUREMENT_SAMPLE 63
                new ClsRegister(376, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ID_ROLE_ACOUSTIC_QN_SAMPLE
                new ClsRegister(266), // ID_ROLE_HOT_POWER_OVERRUN_COUNTER
                new ClsRegister(267), // ID_ROLE_HOT_POWER_UNDERRUN_COUNTER
                new ClsRegister(239), // ID_ROLE_FP_CALC_COST
                new ClsRegister(243), // LNG32 FP_COLD_FREEZE_CNT
                new ClsRegister(100243, 0xB0), // FT3_TYPE_LOOP_FLOW
                new ClsRegister(624), // Battery Date and Time
                new ClsRegister(623), // mAh Usage API_ROLE_FIRMWARE_CRC32
                new ClsRegister(622), // Battery Life mA

                new ClsRegister(315, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // LANG_ASCII_7
                new ClsRegister(338, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // LANG_ASCII_7
                new ClsRegister(375, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // LANG_ASCII_7
                new ClsRegister(200, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ID_ROLE_LCD_TEXT_OVERRIDE , LANG_ASCII_7
                new ClsRegister(292), // DEBUG_TEMP_DOWN
                new ClsRegister(293), // A1_AVRG_TEMP
                new ClsRegister(100293, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  A1_AVRG_TEMP
                new ClsRegister(294), // A2_AVRG_TEMP
                new ClsRegister(100294, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  A2_AVRG_TEMP
                new ClsRegister(295), // B1_AVRG_TEMP
                new ClsRegister(100295, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  B1_AVRG_TEMP
                new ClsRegister(296), // B2_AVRG_TEMP
                new ClsRegister(100296, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  B2_AVRG_TEMP

                new ClsRegister(297), // C1_AVRG_TEMP
                new ClsRegister(100297, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  C1_AVRG_TEMP
                new ClsRegister(298), // C2_AVRG_TEMP
                new ClsRegister(100298, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  C2_AVRG_TEMP
                new ClsRegister(299), // D1_AVRG_TEMP
                new ClsRegister(100299),//  D1_AVRG_TEMP
                new ClsRegister(300), // D2_AVRG_TEMP
                new ClsRegister(100300, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  D2_AVRG_TEMP
                new ClsRegister(200300),
                new ClsRegister(301), // E1_AVRG_TEMP
                new ClsRegister(100301, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  E1_AVRG_TEMP
                new ClsRegister(200301),

                new ClsRegister(302), // E2_AVRG_TEMP
                new ClsRegister(100302, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  E2_AVRG_TEMP
                new ClsRegister(200302),

                new ClsRegister(303), // F1_AVRG_TEMP
                new ClsRegister(100303, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  F1_AVRG_TEMP
                new ClsRegister(304), // F2_AVRG_TEMP
                new ClsRegister(100304, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  F2_AVRG_TEMP
                new ClsRegister(305), // OFFSET_TEMP
                new ClsRegister(100305, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//  OFFSET_TEMP
                new ClsRegister(316), // ID_ROLE_HOT_INCREASE_VOLUME
                new ClsRegister(317), // ID_ROLE_HOT_DECREASE_VOLUME
                new ClsRegister(318), // ID_ROLE_COLD_INCREASE_VOLUME_MC202
                new ClsRegister(319), // ID_ROLE_COOL_INCREASE_ENERGY
                new ClsRegister(320), // ID_ROLE_COOL_DECREASE_ENERGY

                new ClsRegister(393, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // MC-21 part#
                new ClsRegister(394, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // MC-21 serial#
                new ClsRegister(409, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // ID_ROLE_PR_DATE_TIME - A string used to identify the product release date and time.
                new ClsRegister(410), // PR_REVISION
                new ClsRegister(429), // VOUT
                new ClsRegister(433), // BUTTON_UP_CNT 
                new ClsRegister(434), // BUTTON_DOWN_CNT
                new ClsRegister(435), // BUTTON_MIC_START_SECONDS
                new ClsRegister(436), // BUTTON_MIC_UP_CNT
                new ClsRegister(437), // BUTTON_MIC_DOWN_CNT
                new ClsRegister(438), // BUTTON_MIC_START_CNT
                new ClsRegister(440), // LCD_INIT_COUNT
                new ClsRegister(442), // BOARD_ID
                new ClsRegister(443, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), // HC_LOGGED_EVENT_DATE_TIME
                new ClsRegister(444, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), //  HC_LOGGED_EVENT_DATE_TIME
                new ClsRegister(445, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), //HC_LOGGED_EVENT_DATE_TIME
                new ClsRegister(446, ClsRegister.EnumRegisterType.IsDateTime, null, 0, 63), //HC_LOGGED_EVENT_DATE_TIME
                new ClsRegister(447), // HC_LOGGED_EVENT_LO_TEMP_DELTA
                new ClsRegister(100447, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//HC_LOGGED_EVENT_LO_TEMP_DELTA

                new ClsRegister(448), // HC_LOGGED_EVENT_LO_TEMP_DELTA
                new ClsRegister(100448, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//HC_LOGGED_EVENT_LO_TEMP_DELTA

                new ClsRegister(449), // HC_LOGGED_EVENT_LO_TEMP_DELTA
                new ClsRegister(450), // HC_LOGGED_EVENT_L0_TEMP_DELTA
                new ClsRegister(100450, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//HC_LOGGED_EVENT_LO_TEMP_DELTA

                new ClsRegister(451), // HC_LOGGED_EVENT_LO_TEMP_DELTA
                new ClsRegister(100451, ClsRegister.EnumRegisterType.IsTemperatureMC21, null, 0, 63),//HC_LOGGED_EVENT_LO_TEMP_DELTA

                new ClsRegister(452), // HC_LOGGED_EVENT_LO_TEMP_DELTA
                new ClsRegister(454), // VBAT
                new ClsRegister(458, ClsRegister.EnumRegisterType.IsString, null, 0, 63), //ID_ROLE_TERM_SW_REV_STRING
                new ClsRegister(463), // PULSE_A_VOLUME
                new ClsRegister(464), // PULSE_A_ENERGY
                new ClsRegister(465), // PULSE_A_AVG_POWER
                new ClsRegister(466), // PULSE_B_VOLUME
                new ClsRegister(467), // PULSE_B_ENERGY
                new ClsRegister(468), // PULSE_B_AVG_POWER
                new ClsRegister(469), // PULSE_C_VOLUME
                new ClsRegister(470), // PULSE_C_ENERGY
                new ClsRegister(471), // PULSE_C_AVG_POWER
                new ClsRegister(472), // PULSE_D_AVG_POWER
                new ClsRegister(482), // ALARM_LOAD_SHORT_WARN /* Alarm */
                new ClsRegister(483), // ALARM_LOAD_SHORT_RECOVER /* Alarm */
                new ClsRegister(487), // PRIMARY_COUNTER_0    
                new ClsRegister(488), // PRIMARY_COUNTER_1
                new ClsRegister(489), // PRIMARY_COUNTER_2
                new ClsRegister(490), //PRIMARY_COUNTER_3
                new ClsRegister(491), // SECONDARY_COUNTER_0
                new ClsRegister(492), // SECONDARY_COUNTER_1
                new ClsRegister(493), // SECONDARY_COUNTER_2
                new ClsRegister(494), // SECONDARY_COUNTER_3
                new ClsRegister(495), // PRIMARY_COUNTER_4
                new ClsRegister(496), // PRIMARY_COUNTER_5
                new ClsRegister(497), // SECONDARY_COUNTER_4
                new ClsRegister(498), // SECONDARY_COUNTER_5
                new ClsRegister(499), // ALARM_MC21_ERR_NOCOMM
                new ClsRegister(500), // ALARM_MC21_ERR_DATAVALID
                new ClsRegister(501), // ERROR_CODE_W3W2
                new ClsRegister(502, ClsRegister.EnumRegisterType.IsStringAscii, null, 0, 63), // ERROR_CODE_W1W0
                new ClsRegister(503), // ALARM_MC21_REV_VULM
                new ClsRegister(509), // ALARM_FP_MTR_REV_FLOW_DETECT
                new ClsRegister(535, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // UT_STRING4
                new ClsRegister(536, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // UT_STRING5 
                new ClsRegister(537), // BUTTON_ANY_COUNT
                new ClsRegister(538), // BUTTON_AN2_COUNT 
                new ClsRegister(539), // BUTTON_AN3_COUNT 
                new ClsRegister(540), // FRATION_CALC_ACTIVE
                new ClsRegister(541), // SYSTEM_DSP_DXR    
                new ClsRegister(542), // FLOW_DSP_DXLOC   
                new ClsRegister(543), // POWER_DSP_FREQUNCY
                new ClsRegister(544), // POWER_DSP_MAJOR_EVENT
                new ClsRegister(545), // POWER_DSP_ALARM_REG0  
                new ClsRegister(546), // POWER_DSP_ZERO_CROSS  
                new ClsRegister(547), // POWER_DSP_CTR_OVFL    
                new ClsRegister(548), // POWER_DSP_INT_FACTOR  
                new ClsRegister(549), // POWER_DSP_MINOR_EVENT_LOW
                new ClsRegister(550), // POWER_DSP_MINOR_EVENT_HIGH
                new ClsRegister(551), // POWER_DSP_ALARM_REG1
                new ClsRegister(556), // SSPDRivers VOUT
                new ClsRegister(557, ClsRegister.EnumRegisterType.IsString, null, 0, 63), // StringUT_BOOT_CRC16
                new ClsRegister(558), // SETUP_SMETER_BOOT_VERSION
                new ClsRegister(559), // LRC_DATABASE_SIZE
                new ClsRegister(561), // PRODUCT_CODE_ID
                new ClsRegister(562), // FREQ_BACKLIGHT
                new ClsRegister(573), // CONFIG_ERROR_CODE
                new ClsRegister(583), // CASE_TAMPER_COUNT
                new ClsRegister(587), // NFC_ACTIVE      

                new ClsRegister(100001),//ID_ROLE_INTRVL_A_MET_FIRST_VOLUME 
                new ClsRegister(100002),//ID_ROLE_INTRVL_A_MET_LAST_VOLUME  
                new ClsRegister(100003),//ID_ROLE_INTRVL_B_MET_FIRST_VOLUME 
                new ClsRegister(100004),//ID_ROLE_INTRVL_B_MET_LAST_VOLUME  
                new ClsRegister(100005),//ID_ROLE_INTRVL_C_MET_FIRST_VOLUME 
                new ClsRegister(100006),//ID_ROLE_INTRVL_C_MET_LAST_VOLUME
                new ClsRegister(100008, ClsRegister.EnumRegisterType.IsStringAscii, null, 0, 63),//ID_ROLE_CURRENTLY_ON_CAL                
            };
        }
    }
}
