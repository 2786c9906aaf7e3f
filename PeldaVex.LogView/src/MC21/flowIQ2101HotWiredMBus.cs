/*
 * Wired M-Bus hot flowIQ 2101. Temperatures are always shown and the yearly tab is always removed,
 * unlike flowIQ2101Hot, which decides both by firmware version.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.LogView.MC21
{
    /// <summary>
    /// Wired M-bus version of flowIQ2101Hot
    /// </summary>
    public class flowIQ2101HotWiredMBus : Mc21Standard
    {
        public flowIQ2101HotWiredMBus(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 2101 Wired M-Bus", "flowIQ2101", "flowIQ2101")
        {
            SupportedMeterTypes = new List<ushort> { (ushort)MeterFwType.FlowIQWiredMBusH };
            Icon = "PeldaVex.Icons.Meters.flowIQ2101-hot-WiredMBus.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            ShowMediaTemp = true;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }
}
