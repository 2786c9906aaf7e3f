// Stands in for Xamarin.Essentials.ColorConverters: hex text to a color.
using System;
using System.Drawing;
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class ColorConverters
    {
        /// <summary>
        /// Takes #RRGGBB or #AARRGGBB; the leading '#' may be left out.
        /// </summary>
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length == 6)
                hex = "FF" + hex;
            if (hex.Length != 8)
                throw new ArgumentException($"Not a hex color: #{hex}", nameof(hex));

            return Color.FromArgb(int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
    }
}
