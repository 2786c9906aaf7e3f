/*
 * Sets up the interval logger tab entirely through the base constructor, with log id 0, depth 0,
 * date-only formatting, and defaults of 16 records per read and address 63.
 */
using PeldaVex.Interfaces;
using Metertool.Localization;
using System.Collections.Generic;

namespace PeldaVex.LogView.Common
{
    public class IntervalLogTab : ClsTaskTab
    {
        public IntervalLogTab(int settingsId, bool useSerialNo, ISpecialRegisters specialRegisters, List<uint> standardRegisterIds, byte maxRecordsToRead = 16, byte destinationAddress = 63)
            : base(settingsId, Resources.IntervalLog, EnumLoggerType.IntervalLogger, EnumLoggerName.IntervalLogger, useSerialNo, 0, specialRegisters, standardRegisterIds, 0, true, maxRecordsToRead, destinationAddress)
        {
        }
    }
}
