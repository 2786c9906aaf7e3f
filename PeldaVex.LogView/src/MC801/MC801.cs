/*
 * Configures the meter class for two type numbers. The constructor passes the communication object
 * to the base, then sets names, a fresh tab list from the MC801 ClsMeters, the type numbers and
 * the icon resource.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC801
{
    public class MC801 : LogViewMeter
    {
        public MC801(MeterCommunication loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 801";
            MeterShortName = "MC801";

            Loggers = ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 4097, 4098};
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC801.png";
        }
    }
}
