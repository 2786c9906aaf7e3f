/*
 * Defines a meter model that sets names, a data folder, logger tabs, accepted type ids and icon in
 * its constructor, taking both the folder and the tabs from ClsMeters.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC602
{
    public class SVM : LogViewMeter
    {
        public SVM(MeterCommunication loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "SVM S6";
            MeterShortName = "SVM";
            // The folder comes from a method call here rather than being built inline as in the
            // MC303 and MC403 classes.
            DataDir = ClsMeters.DataDir();
            Loggers = ClsMeters.GetTabList();
            SupportedMeterTypes = new System.Collections.Generic.List<ushort>()
                            {
                                MeterIds.HME_1200_A,MeterIds.HME_1200_B,MeterIds.HME_1200_C,MeterIds.HME_1200_D,
                                MeterIds.HME_3200_A,MeterIds.HME_3200_B,MeterIds.HME_3200_C,MeterIds.HME_3200_D,
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.SVM_S6.png";            
        }
    }
}
