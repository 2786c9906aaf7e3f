/*
 * Maps a bound list of resource names to a list of Forms9Patch multi-resource image sources for
 * one-way bindings.
 */
namespace PeldaVex.Mobile.Common
{
    using Forms9Patch;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Xamarin.Forms;

    public class ImageSourceListConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Only values that implement IList<string> are converted, which includes string
            // arrays. A List<object> or a single string yields null.
            var imageNames = value as IList<string>;
            if (imageNames != null)
            {
                // ToList creates every source right away, keeping the same count and order as the
                // names.
                var isSources = imageNames.Select(x => Forms9Patch.ImageSource.FromMultiResource(x)).ToList();

                return isSources;
            }

            return default(object);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // ConvertBack 不要
            return default(object);
        }
    }
}
