/*
 * Turns an integer opacity into a fraction string, and defines two replacement tables that swap
 * ChangeMe placeholders in fill and opacity attributes for a fixed colour and 0.87.
 */
using System.Collections.Generic;
using System.Globalization;

namespace PeldaVex
{
    public static class IconColors
    {
        public static string ConvertHextoOpacity(int opacity)
        {
            // Example: 255 gives "1" and 51 gives "0.2"; the invariant culture keeps a dot as the
            // decimal separator.
            return (opacity / 255d).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class GrayIcon : Dictionary<string, string>
    {
        public GrayIcon() {
            Add("fill=\"ChangeMe\"", "fill=\"#FFFFFF\"");
            Add("opacity=\"ChangeMe\"", "opacity=\"0.87\"");
        }
    }
    public class MidenoAccentIcon : Dictionary<string, string>
    {
        public MidenoAccentIcon()
        {
            Add("fill=\"ChangeMe\"", "fill=\"#009CA6\"");
            Add("opacity=\"ChangeMe\"", "opacity=\"0.87\"");
        }
    }
}
