/*
 * Defines the MC803 and MC803M meter classes on LogViewMeterSingleRegisterVersion. Each
 * constructor hands its ClsMain to the base, then sets display names, data folder, a fresh tab
 * list from the MC803 ClsMeters, supported type numbers and icon. The two classes share short
 * name, folder and tab layout, and differ in display name, type numbers and icon.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;
using System;
using System.Collections.Generic;

namespace PeldaVex.LogView.MC803
{
    public class MC803 : LogViewMeterSingleRegisterVersion
    {
        public MC803(ClsMain loggerInteraction) : base (loggerInteraction)
        {
            MeterName = "MULTICAL® 803";
            MeterShortName = "MC803";

            // The path is built inline with a literal backslash under the common application data
            // folder. MC803M builds the identical path, so both meter classes store their data in
            // one folder.
            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\" + "MC803";

            Loggers = ClsMeters.GetTabList();


            SupportedMeterTypes = new List<ushort> { 7169, 7170, 7171, 7172, 7173 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC803.png";
        }
    }

    public class MC803M : LogViewMeterSingleRegisterVersion
    {
        public MC803M(ClsMain loggerInteraction) : base(loggerInteraction)
        {
            MeterName = "MULTICAL® 803M";
            MeterShortName = "MC803";

            DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mideno\LogView\" + "MC803";

            Loggers =  ClsMeters.GetTabList();

            SupportedMeterTypes = new List<ushort> { 7681, 7682, 7683, 7684, 7685 };
            ProtectedLoggerAddress = 0;

            Icon = "PeldaVex.Icons.Meters.MC803M.png";
        }
    }
}
