/*
 * flowIQ 3101 built directly on Mc21Standard, so no type number is read. From firmware version 2
 * it asks the meter whether media temperature is enabled and always shows ambient temperature.
 * Below 2 it hides both, and it never shows the yearly tab.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class flowIQ3101 : Mc21Standard
    {
        public flowIQ3101(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3101", "flowIQ3101", "flowIQ3101")
        {
            //NOTE You will have to add new meter types whenever you come up with new official and unofficial (SW) types
            SupportedMeterTypes = new List<ushort> { 0x1703, 0x1704 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3101.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            // Version01 = 1 skips the meter read entirely.
            if (Version01 >= 2)
            {
                _loggerInteraction.ReadMediaTempEnable(0x3F, out var mediaTempEnable);

                if (mediaTempEnable)
                {
                    ShowMediaTemp = true;
                    ShowAmbientTemp = true;
                }
                else
                {
                    ShowMediaTemp = false;
                    ShowAmbientTemp = true;
                }
            }
            else
            {
                ShowMediaTemp = false;
                ShowAmbientTemp = false;
            }

            ShowYearLog = false;
        }
    }
}
