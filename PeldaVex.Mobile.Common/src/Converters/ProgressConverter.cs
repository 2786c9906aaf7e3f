/*
 * Turns a numeric binding value into a fraction of a bindable maximum, such as a progress bar
 * value between 0 and 1; it produces a value only in the forward direction.
 */
namespace PeldaVex.Mobile.Common.Converters
{
    using System;
    using System.Globalization;
    using Xamarin.Forms;

    public class ProgressConverter : BindableObject, IValueConverter
    {
        public static BindableProperty ProgresMaxProperty = BindableProperty.Create(
            nameof(ProgresMax),
            typeof(uint),
            typeof(ProgressConverter));

        public uint ProgresMax
        {
            get => (uint)GetValue(ProgresMaxProperty);
            set => SetValue(ProgresMaxProperty, value);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any convertible numeric value is accepted. For example, 30 with ProgresMax 120 gives
            // 30 / 120 = 0.25.
            var val = System.Convert.ToSingle(value);
            var max = (float)ProgresMax;
            return val / max;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return default(object);
        }
    }
}
