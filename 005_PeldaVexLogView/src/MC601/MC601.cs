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
                                MeterIds.MC6xx, MeterIds.MC601_MV106_DeviceType_J, MeterIds.MC601_MV106_DeviceType_K
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC601.png";
        }
    }
}
