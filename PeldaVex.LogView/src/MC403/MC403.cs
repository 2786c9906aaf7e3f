/*
 * Defines one meter model in its constructor by setting names, a data folder, the logger tabs from
 * this namespace's ClsMeters, the accepted meter type ids and an icon resource name.
 */
using System;
using static System.Environment;
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC403
{
    public class MC403 : LogViewMeterSingleRegisterVersion
    {
        public MC403(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 403";
            MeterShortName = "MC403";
            // The path is built the same way as in MC303: a backslash-separated subfolder appended
            // to the machine-wide application data folder.
            DataDir = Environment.GetFolderPath(SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\MC403";
            Loggers = ClsMeters.GetTabList();
            SupportedMeterTypes = new System.Collections.Generic.List<ushort>()
                            {
                                MeterIds.MC403, MeterIds.MC403_MT381_DeviceType_A, MeterIds.MC403_MT381_DeviceType_C, MeterIds.MC403_Module_MT181_A1xx, MeterIds.MC403_MT381_MT181_A2xx
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC403.png";
        }
    }

}
