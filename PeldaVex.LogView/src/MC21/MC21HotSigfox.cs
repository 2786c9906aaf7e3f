/*
 * MULTICAL 21 sigfox hot model. Both temperatures are always shown and the yearly tab is always
 * removed, regardless of firmware version.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class MC21HotSigfox : Mc21Standard
    {
        public MC21HotSigfox(ClsMain loggerInteraction)
            : base(loggerInteraction, "MULTICAL® 21 sigfox", "MC21", "MC21")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.MC21HotSigfox };
            Icon = "PeldaVex.Icons.Meters.MC21-hot.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = true;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }
}
