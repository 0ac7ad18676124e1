/*
 * Inverts a boolean in both binding directions, so a true source shows false and a false target
 * writes back true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Priravex.ValueConverters
{
    public class BooleanNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a bool; null or any other type throws on the cast.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
