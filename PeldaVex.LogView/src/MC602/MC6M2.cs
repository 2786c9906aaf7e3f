/*
 * Configures the meter class for three type numbers. It reuses the tab layout and data folder from
 * ClsMeters, with its own names and icon resource.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC602
{
    public class MC6M2 : LogViewMeter
    {
        public MC6M2(MeterCommunication loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 6M2";
            MeterShortName = "MC6M2";

            DataDir = ClsMeters.DataDir();

            Loggers = ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 8465, 8466, 8467 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC6M2.png";
        }
    }
}
