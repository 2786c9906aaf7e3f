/*
 * Defines one meter model in its constructor by setting its display names, data folder, logger
 * tabs from the ClsMeters in this namespace, accepted meter type ids and icon resource name.
 */
using System;
using static System.Environment;
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC303
{
    public class MC303 : LogViewMeterSingleRegisterVersion
    {
        public MC303(ClsMain loggerInteraction)
            : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 303";
            MeterShortName = "MC303";
            // The subfolder is appended with a literal backslash, giving a Windows-style path
            // under the machine-wide application data folder.
            DataDir = Environment.GetFolderPath(SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\MC303";
            Loggers = ClsMeters.GetTabList();
            SupportedMeterTypes = new System.Collections.Generic.List<ushort>()
                            {
                                MeterIds.MC303, MeterIds.MC303_CT081_DeviceType_A, MeterIds.MC303_CT081_DeviceType_B,MeterIds.MC303_Module_CT003_A1xx,MeterIds.MC303_Module_CT003_A2xx
                            };
            ProtectedLoggerAddress = 0;
            Icon = "PeldaVex.Icons.Meters.MC303.png";
        }
    }
}
