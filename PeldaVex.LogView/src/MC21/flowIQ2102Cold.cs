/*
 * flowIQ 2102 cold model. Firmware version 13 or later shows media and ambient temperature, but
 * the yearly tab is never shown, whatever the version.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class flowIQ2102Cold : Mc21Standard
    {
        public flowIQ2102Cold(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 2102", "flowIQ2102", "flowIQ2102")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.FlowIQ2102C };
            Icon = "PeldaVex.Icons.Meters.flowIQ2102-cold.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            // Version01 = 12 hides both temperatures; 13 or any later version keeps them.
            if (Version01 >= 13)
            {
                ShowMediaTemp = true;
                ShowAmbientTemp = true;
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
