/*
 * flowIQ 2103 cold model. Firmware version 13 or later shows media and ambient temperature, and
 * version 20 or later also shows the yearly tab.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class flowIQ2103Cold : Mc21Standard
    {
        public flowIQ2103Cold(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 2103", "flowIQ2103", "flowIQ2103")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.FlowIQ2103C };
            Icon = "PeldaVex.Icons.Meters.flowIQ2103-cold.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            // Version01 = 12 hides both temperatures and the yearly tab; 20 shows everything.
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

            ShowYearLog = Version01 >= 20;
        }
    }
}
