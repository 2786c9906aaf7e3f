/*
 * Defines a meter model whose constructor fills in names, logger tabs, accepted meter type ids and
 * icon. Unlike the MC303 and MC403 classes, it sets no DataDir and takes a MeterCommunication.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC402
{
    public class MC402 : LogViewMeter
    {
        public MC402(MeterCommunication loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 402";
            MeterShortName = "MC402";
            Loggers = ClsMeters.GetTabList();
            // The type ids are given as plain numeric literals rather than MeterIds constants.
            SupportedMeterTypes = new System.Collections.Generic.List<ushort>()
                            {
                                4353,
                                4354,
                                4355,
                                4356,
                                4357,
                                4451
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC402.png";
        }
    }
}
