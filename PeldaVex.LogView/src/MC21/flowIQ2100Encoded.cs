/*
 * flowIQ 2100 encoded-output model for two firmware types. Both temperatures are always shown and
 * the yearly tab never is, with no version check or meter read.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class flowIQ2100Encoded : Mc21Standard
    {
        public flowIQ2100Encoded(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 2100 Encoded output", "flowIQ2100", "flowIQ2100")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.FlowIQ2100C, (ushort)MeterFwType.FlowIQ2100H };
            Icon = "PeldaVex.Icons.Meters.flowIQ2100Encoded.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = true;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }
}
