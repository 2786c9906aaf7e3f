/*
 * Defines a variant model with the same setup as MC601 except for three things: the display name,
 * the type id list, and logger tabs taken from ClsMetersPlus, which adds registers and clears one
 * date format.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC601
{
    public class MC601Plus : LogViewMeter
    {
        public MC601Plus(MeterCommunication loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 601+";
            // This is the same short name as MC601, so this value does not tell the two classes
            // apart.
            MeterShortName = "MC601";
            Loggers = ClsMetersPlus.GetTabList();
            SupportedMeterTypes = new System.Collections.Generic.List<ushort>()
                            {
                                MeterIds.MC601plus,
                                MeterIds.MC601_Module_MV103_A1xx,
                                MeterIds.MC601_Module_MV103_A2xx,
                                MeterIds.MC601_MV106_A2xx, MeterIds.MC601_Module_MV103_A3xx,  MeterIds.MC601_MV106_A3xx,
                                MeterIds.MC601_MV106_DeviceType_J, MeterIds.MC601_MV106_DeviceType_K,  MeterIds.MC601_MV106_DeviceType_L
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC601.png";
        }
    }
}
