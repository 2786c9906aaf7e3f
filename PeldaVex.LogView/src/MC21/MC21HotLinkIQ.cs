/*
 * MULTICAL 21 LinkIQ hot model. All three visibility flags are set true whatever the firmware
 * version, so every temperature register and the yearly tab stay.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class MC21HotLinkIQ : Mc21Standard
    {
        public MC21HotLinkIQ(ClsMain loggerInteraction)
            : base(loggerInteraction, "MULTICAL® 21 LinkIQ", "MC21", "MC21")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.MC21HotLinkIQ };
            Icon = "PeldaVex.Icons.Meters.MC21-hot.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = true;
            ShowAmbientTemp = true;
            ShowYearLog = true;
        }
    }
}
