/*
 * Describes the KWM2170 meter to LogView: display and short names, a data folder under the common
 * application data directory, its log tabs, the two firmware types it accepts, a protected logger
 * address and an embedded icon resource.
 */
using System;
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.KWM
{
    public class KWM2170 : LogViewMeterSingleRegisterVersion
    {
        public KWM2170(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "flowIQ® 2101 (KWM2170)";
            MeterShortName = "KWM2170";
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\KWM2170";
            // Uses the KWM tab list without the two software-update log tabs.
            Loggers = ClsMeters.GetTabList();
            SupportedMeterTypes = new List<ushort>
                {(ushort) MeterFwType.FlowIQWiredMBusKWM, (ushort) MeterFwType.FlowIQ2101WiredMBusWireless,};
            ProtectedLoggerAddress = 0x3EFF1;
            Icon = "PeldaVex.Icons.Meters.KWM2170.png";
        }
    }
}
