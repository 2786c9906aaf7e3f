/*
 * Defines three meter classes on LogViewMeterSingleRegisterVersion. Each constructor hands its
 * ClsMain to the base, then sets names, data folder, tab list, supported type numbers and icon.
 * MC603 and MC603M share the short name, the MC603 folder and the same tab layout. FlowIQGateway
 * uses the version-2 tab list and a folder of its own.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC603
{
    public class MC603 : LogViewMeterSingleRegisterVersion
    {
        public MC603(ClsMain loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 603";
            MeterShortName = "MC603";

            // The path is built inline with a literal backslash. MC603M builds the identical path,
            // so both meter classes keep their data in one folder.
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\" + "MC603";

            Loggers = ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 6913, 6914, 6915, 6916, 6917 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC603.png";
        }
    }

    public class MC603M : LogViewMeterSingleRegisterVersion
    {
        public MC603M(ClsMain loggerInteraction) : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 603M";
            MeterShortName = "MC603";

            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\" + "MC603";

            Loggers =  ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 7425, 7426, 7427, 7428, 7429 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC603M.png";
        }
    }

    public class FlowIQGateway : LogViewMeterSingleRegisterVersion
    {
        public FlowIQGateway(ClsMain loggerInteraction) : base(loggerInteraction)
        {
            MeterName = "flowIQ® Gateway";
            MeterShortName = "flowIQGateway";

            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\" + "flowIQGateway";

            // Version 2 drops two registers from the info-log tab; every other tab matches MC603.
            Loggers = ClsMeters.GetTabListVersion2();

            SupportedMeterTypes = new List<ushort> { 10756 };
            ProtectedLoggerAddress = 0;

            // Reuses the MC603 icon resource.
            Icon = "PeldaVex.Icons.Meters.MC603.png";
        }
    }
}
