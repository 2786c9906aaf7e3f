/*
 * Sets up one meter type for the log viewer. The PressureSensor class sets the meter's names, a
 * data folder under the machine-wide application data folder, the accepted meter type id and an
 * icon resource, and takes its logger tabs from ClsMeters.GetTabList. GetTabList builds one
 * interval tab and three fixed logger tabs. All four share one special-register handler and
 * destination address 63. It passes them with ClsFeatures.LoggerFeatures to
 * ClsFeatures.GetLoggerFeaturesEnum and returns the result. The handler asks for register
 * filtering, rewrites one info column of a data row as text, and defines no join rules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeldaVex.LogView.Common;

using Metertool.Localization;

namespace PeldaVex.LogView.PressureSensor
{
    public class ClsMeters
    {
        /// <summary>
        /// Passed as the serial-number flag to every tab built in GetTabList; nothing in this class
        /// changes it.
        /// </summary>
        private static bool _useSerialNo = true;
        public static List<ITaskTab> GetTabList()
        {
            var specialRegisters = new ClsSpecialRegisters();

            // Register id lists, one per tab; the info tab gets only register 99.
            List<uint> intervalLoggerFilter = new List<uint>() { 316, 317, 318, 319, 320, 1004, 99 };
            List<uint> fixedLoggerFilter = new List<uint>() { 1004, 100302, 100300, 100301 };
            List<uint> infologInterFilter = new List<uint>() { 99 };
            List<uint> unitLogFilter = new List<uint>() { 100001, 100002, 100003, 100004, 100005, 100006, 99, 100008 };

            // These anonymous objects only group constants by role, so each constructor argument
            // below reads with a name.
            var fixedLoggerNames = new
            {
                MonthlyLog = EnumLoggerName.MonthlyLog,
                InfoLog = EnumLoggerName.InfoLog,
                PressureLog = EnumLoggerName.PressureLog
            };

            var fixedLoggerId = new
            {
                MonthlyId = (byte)101,
                InfoId = (byte)103,
                PressureId = (byte)200
            };

            var totalLogDepth = new
            {
                MonthlyDepth = (ushort)36,
                InfoDepth = (ushort)50
            };

            var unitDepth = new
            {
                IntervalDepth = (byte)16,
                UnitLogDepth = (ushort)16,
                PressureLogDepth = 16
            };

            var destinationAddress = new
            {
                Address = (byte)63
            };

            // Only the monthly tab gets true for the boolean argument. The pressure tab passes 1
            // where the other fixed tabs pass the interval depth of 16.
            var t = ClsFeatures.GetLoggerFeaturesEnum(new List<ITaskTab>
            {
                new IntervalLogTab(86, _useSerialNo, specialRegisters, intervalLoggerFilter, unitDepth.IntervalDepth, destinationAddress.Address),
                new FixedLoggerTab(87, _useSerialNo, specialRegisters,
                    fixedLoggerNames.MonthlyLog, fixedLoggerId.MonthlyId,
                    fixedLoggerFilter,totalLogDepth.MonthlyDepth,true,unitDepth.IntervalDepth, destinationAddress.Address),
                new FixedLoggerTab(88, _useSerialNo, specialRegisters,
                    fixedLoggerNames.InfoLog, fixedLoggerId.InfoId,
                    infologInterFilter,totalLogDepth.InfoDepth,false,unitDepth.IntervalDepth, destinationAddress.Address),
                new FixedLoggerTab(89, _useSerialNo, specialRegisters,
                    fixedLoggerNames.PressureLog, fixedLoggerId.PressureId,
                    unitLogFilter,unitDepth.UnitLogDepth,false,1, destinationAddress.Address)
            }, ClsFeatures.LoggerFeatures);
            return t;
        }

    }

    public class PressureSensor : LogViewMeter
    {
        public PressureSensor(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "Mideno PressureSensor";
            MeterShortName = "MidenoPressureSensor";
            // The session view copies a meter's DataDir into the shared ClsMain when it opens a
            // live session.
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Mideno\\LogView\\MidenoPressureSensor";
            Loggers = ClsMeters.GetTabList();
            // Only one meter type id is accepted by this class.
            SupportedMeterTypes = new List<ushort> { 0x2301 };
            // Zero makes the live session setup skip the protected-logger check, which runs only
            // for a non-zero address.
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MidenoPressureSensor.png";
        }


    }

    class ClsSpecialRegisters : ISpecialRegisters
    {
        /// <summary>
        /// Always true, so the session setup filters each tab's registers through
        /// ClsFeatures.GetAllowedRegisters.
        /// </summary>
        public bool UseRegisterFilter
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Rewrites the r000099 column in place with the text from
        /// clsUtils.PressureMeterInfoCodeToString. Tables without that column are left unchanged.
        /// </summary>
        public void UpdateDataRow(DataRow row)
        {
            // The cast requires the stored value to be a string. A DBNull value is skipped by the
            // check.
            if (row.Table.Columns.Contains("r000099") && !row.IsNull("r000099")) 
                row["r000099"] = clsUtils.PressureMeterInfoCodeToString((string)row["r000099"]);
        }

        /// <summary>
        /// No rules are defined, so every rule number yields an empty string.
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
