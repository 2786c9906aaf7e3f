/*
 * A preset ClsTaskTab for histograms: it uses settings id 0 and the SerialNo table, has no special
 * or standard registers, reads dates only, and formats both date strings with "d".
 */
using Metertool.Localization;

namespace PeldaVex.LogView.Common
{
    public class HistogramTab : ClsTaskTab
    {
        public HistogramTab() : base(0, Resources.Histogram,
            EnumLoggerType.Histogram,
            EnumLoggerName.Histogram,
            true,
            0x00,
            null,
            null,
            0,
            true,
            16,
            0x3f,
            "",
            false,
            "",
            "d",
            "d")
        { }
    }
}
