/*
 * Sets up a second meter type in the same pattern. READyGateway sets its names, data folder,
 * accepted meter type id and icon, and gets its tabs from GetTabList. GetTabList builds one
 * interval tab and four fixed logger tabs: hourly, daily, monthly and info. All five use
 * destination address 176 and one shared special-register handler, and the method returns what
 * ClsFeatures.GetLoggerFeaturesEnum makes of them. The handler asks for register filtering, turns
 * two info columns of a row into text, and has no join rules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeldaVex.LogView.Common;
using Metertool.Localization;

namespace PeldaVex.LogView.READyGateway
{
    public class ClsMeters
    {
        /// <summary>
        /// Passed as the serial-number flag to every tab in GetTabList; nothing in this class
        /// changes it.
        /// </summary>
        private static bool _useSerialNo = true;
        public static List<ITaskTab> GetTabList()
        {
            var specialRegisters = new ClsSpecialRegisters();
            // The depth arguments are 1392, 460, 36 and 50 for the hourly, daily, monthly and info
            // tabs. Only the hourly tab gets false for the boolean argument. The last two
            // arguments, 10 and 176, take the places of the interval depth and destination address
            // used by the other meter file.
            var t = ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>
            {
                new IntervalLogTab(90, _useSerialNo, specialRegisters, new List<uint> { 100068, 100243, 101004, 201004, 100099, 200099, 100299 }, 10, 176),
                new FixedLoggerTab(91, _useSerialNo, specialRegisters,
                    EnumLoggerName.HourlyLog,(Byte) 99,
                    new List<uint> { 100068, 100243, 100099 },1392,false,10,176),
                new FixedLoggerTab(92, _useSerialNo, specialRegisters,
                    EnumLoggerName.DailyLog,(Byte) 102,
                    new List<uint> { 100068, 100243, 300139, 101004, 100099 },460,true,10,176),
                new FixedLoggerTab(93, _useSerialNo, specialRegisters,
                    EnumLoggerName.MonthlyLog,(Byte) 101,
                    new List<uint> { 100068, 100243, 400139, 101004, 100099, 200302, 200300, 200301 },36,true,10,176),
                new FixedLoggerTab(94, _useSerialNo, specialRegisters,
                    EnumLoggerName.InfoLog,(Byte) 103,
                    new List<uint> { 100068, 100243, 100099, 200099 },50,true,10,176)
            }, ClsFeatures.LoggerFeatures);
            return t;
        }
    }

    public class READyGateway : LogViewMeter
    {
        public READyGateway(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "READy Gateway";
            MeterShortName = "READyGateway";
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Mideno\\LogView\\READyGateway";
            Loggers = ClsMeters.GetTabList();
            // Only one meter type id is accepted by this class.
            SupportedMeterTypes = new List<ushort> { 0x8B00 };
            // Zero means the live session setup skips the protected-logger flash read.
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.READyGateway.png";
        }
    }

    class ClsSpecialRegisters : ISpecialRegisters
    {
        /// <summary>
        /// Always true, so each tab's registers are passed through ClsFeatures.GetAllowedRegisters
        /// during setup.
        /// </summary>
        public bool UseRegisterFilter
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Two different decoders apply: r100099 goes through clsUtils.MAG8000Info, r200099 through
        /// clsUtils.READyGatewayInfo.
        /// </summary>
        public void UpdateDataRow(DataRow row)
        {
            // Each info column is replaced with its decoded text only when the column exists. The
            // cast requires the stored value to be a string, and a DBNull value is left as it
            // is.
            if (row.Table.Columns.Contains("r100099") && !row.IsNull("r100099")) row["r100099"] = clsUtils.MAG8000Info((string)row["r100099"]);
            if (row.Table.Columns.Contains("r200099") && !row.IsNull("r200099")) row["r200099"] = clsUtils.READyGatewayInfo((string)row["r200099"]);
        }

        /// <summary>
        /// No rules are defined, so any rule number returns an empty string.
        /// </summary>
        public string JoinRegisters(List<decimal> values, int ruleNumber)
        {
            
            switch (ruleNumber)
            {

                default:
                    return "";
            }
        }
    }
}
