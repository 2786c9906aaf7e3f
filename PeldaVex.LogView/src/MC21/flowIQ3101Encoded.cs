/*
 * flowIQ 3101 encoded-output model. Ambient temperature is always shown, and media temperature and
 * the yearly tab never are, with no meter read or version check.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    public class flowIQ3101Encoded : Mc21Standard
    {
        public flowIQ3101Encoded(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3101 Encoded output", "flowIQ3101", "flowIQ3101")
        {
            SupportedMeterTypes = new List<ushort> { 0x2003, 0x2004 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3101Encoded.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = false;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }
}
