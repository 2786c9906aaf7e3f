/*
 * MULTICAL 21 LinkIQ cold model. All three visibility flags are set true whatever the firmware
 * version, so Loggers keeps every temperature register and the yearly tab.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class MC21ColdLinkIQ : Mc21Standard
    {
        public MC21ColdLinkIQ(ClsMain loggerInteraction)
            : base(loggerInteraction, "MULTICAL® 21 LinkIQ", "MC21", "MC21")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.MC21ColdLinkIQ };
            Icon = "PeldaVex.Icons.Meters.MC21-cold.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = true;
            ShowAmbientTemp = true;
            ShowYearLog = true;
        }
    }
}
