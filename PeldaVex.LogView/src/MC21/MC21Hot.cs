/*
 * MULTICAL 21 hot model. Firmware version 13 or later shows media and ambient temperature, and
 * version 20 or later also shows the yearly tab.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class MC21Hot : Mc21Standard
    {
        public MC21Hot(ClsMain loggerInteraction)
            : base(loggerInteraction, "MULTICAL® 21", "MC21", "MC21")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.MC21H };
            Icon = "PeldaVex.Icons.Meters.MC21-hot.png";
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
