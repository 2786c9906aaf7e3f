/*
 * Defines a meter model whose constructor sets names, the unmodified tab list from ClsMeters,
 * accepted type ids and icon. MC601Plus shares its short name and icon but uses ClsMetersPlus.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC601
{
    public class MC601 : LogViewMeter
    {
        public MC601(MeterCommunication loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 601";
            MeterShortName = "MC601";
            Loggers = ClsMeters.GetTabList();
            SupportedMeterTypes = new System.Collections.Generic.List<ushort>()
                            {
                                MeterIds.MC6xx, 0x0004, 0x0005
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC601.png";
        }
    }
}
