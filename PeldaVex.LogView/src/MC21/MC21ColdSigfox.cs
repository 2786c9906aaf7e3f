/*
 * MULTICAL 21 sigfox cold model. Both temperatures are always shown and the yearly tab is always
 * removed, regardless of firmware version.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class MC21ColdSigfox : Mc21Standard
    {
        public MC21ColdSigfox(ClsMain loggerInteraction)
            : base(loggerInteraction, "MULTICAL® 21 sigfox", "MC21", "MC21")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.MC21ColdSigfox };
            Icon = "PeldaVex.Icons.Meters.MC21-cold.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = true;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }
}
