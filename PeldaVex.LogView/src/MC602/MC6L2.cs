/*
 * Configures the meter class for six type numbers. It gets the same tab layout and data folder as
 * the other classes in this namespace, and its own names and icon.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC602
{
    public class MC6L2 : LogViewMeter
    {
        public MC6L2(MeterCommunication loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 6L2";
            MeterShortName = "MC6L2";

            DataDir = ClsMeters.DataDir();

            Loggers = ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 4913, 4914, 4915, 4916, 4917 , 4918};
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC6L2.png";
        }
    }
}
