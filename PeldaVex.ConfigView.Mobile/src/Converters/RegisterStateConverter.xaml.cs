/*
 * Maps a RegisterState to true only for Currently or Last; any other state, a null or a value of
 * another type gives false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.ConfigView.Mobile.Converters
{
	internal class RegisterStateConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is RegisterState state)
			{
				return (state == RegisterState.Currently || state == RegisterState.Last);
			}

            return false;
        }

		/// <summary>
		/// Conversion back is not supported and always returns null.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
