/*
 * Upper-cases strings for one-way display bindings using the current culture. A null value passes
 * through as null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Priravex.ValueConverters
{
    public class StringToUpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            if (value is string)
            {
                return ((string)value).ToUpper();
            }
            else
            {
                // Any non-string value throws instead of being converted.
                throw new Exception("StringToUpperCaseConverter: this converter accepts only strings as entry value.");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing back from the target always throws, so this converter only suits one-way
            // bindings.
            throw new NotImplementedException();
        }
    }
}
