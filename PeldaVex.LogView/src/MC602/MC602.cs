/*
 * Configures the meter class for six type numbers. The constructor passes the communication object
 * to the base, then sets display names, the shared data folder, a fresh tab list from ClsMeters
 * and the icon resource name.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC602
{
    public class MC602 : LogViewMeter
    {
        public MC602(MeterCommunication loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 602";
            MeterShortName = "MC602";


            DataDir = ClsMeters.DataDir();

            Loggers = ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 4881, 4882, 4883, 4884, 4885, 4886 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC602.png";
        }
    }
}
