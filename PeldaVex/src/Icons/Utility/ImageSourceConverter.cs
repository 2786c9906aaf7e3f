using System;
using Forms9Patch;
using Xamarin.Forms;

namespace PeldaVex.Icons.Utility
{
    /// <summary>
    /// Turns a bound value into a multi-resource image source. Any value works, because its
    /// ToString result is used as the resource path.
    /// </summary>
    public class ImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Explicit non-static ConvertTo method.
        /// </summary>
        public object ConvertTo(object value)
        {
            var source = value?.ToString();
            // A null value gives a null image source instead of a failed resource lookup.
            if (source == null)
                return null;
            return Forms9Patch.ImageSource.FromMultiResource(source);
        }

        /// <summary>
        /// Explicit non-static ConvertFrom method.
        /// </summary>
        public object ConvertFrom(object value)
        {
            // A resource path cannot be recovered from an image source, so reverse conversion
            // always throws.
            throw new NotSupportedException();
        }


        /// <summary>
        /// Returns an image source for the given resource path.
        /// </summary>
        /// <param name="value">The resource path of the image.</param>
        /// <param name="targetType">Target Type (ignored, returns an ImageSource).</param>
        /// <param name="parameter">Parameter (ignored).</param>
        /// <param name="culture">Culture (ignored).</param>
        /// <returns>The ImageSource for the resource.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value such as an enum is used through its ToString text.
            var source = value?.ToString();
            if (source == null)
                return null;
            return Forms9Patch.ImageSource.FromMultiResource(source);
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">Target Type (ignored).</param>
        /// <param name="parameter">Parameter (ignored).</param>
        /// <param name="culture">Culture (ignored).</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings using this converter must be one-way, because any write-back from the
            // target throws here.
            throw new NotSupportedException();

        }
    }
}
