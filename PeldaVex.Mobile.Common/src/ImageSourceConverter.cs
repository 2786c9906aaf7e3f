/*
 * Turns a bound value into a Forms9Patch multi-resource image source by using its string form.
 * ConvertTo repeats the Convert logic for direct calls, and neither back-direction method returns
 * a value.
 */
namespace PeldaVex.Mobile.Common
{
    using Forms9Patch;
    using System;
    using System.Globalization;
    using Xamarin.Forms;

    public class ImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Same lookup as Convert, without the binding arguments.
        /// </summary>
        public object ConvertTo(
            object value)
        {
            var imageName = value?.ToString();
            if (imageName != null)
            {
                return Forms9Patch.ImageSource.FromMultiResource(imageName);
            }

            return default(object);
        }

        public object ConvertFrom(
            object value)
        {
            throw new NotImplementedException();
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Non-string values are named through ToString, so 5 becomes "5". A null value yields
            // null instead of an image source.
            var imageName = value?.ToString();
            if (imageName != null)
            {
                return Forms9Patch.ImageSource.FromMultiResource(imageName);
            }

            return default(object);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
