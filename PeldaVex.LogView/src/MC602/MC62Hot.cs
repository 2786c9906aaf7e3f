/*
 * Configures a meter class for one type number. It shares the MC62 short name, tab layout and data
 * folder with MC62Cold and differs from it only in type number and icon.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC602
{
    public class MC62Hot : LogViewMeter
    {
        public MC62Hot(MeterCommunication loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 62";
            MeterShortName = "MC62";


            DataDir = ClsMeters.DataDir();

            Loggers = ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 4888 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC62-hot.png";
        }
    }
}
