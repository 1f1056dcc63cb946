/*
 * Upper-cases string values with ToUpper under the current culture; any non-string value, null
 * included, passes through unchanged.
 */
using System;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class UpperStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                return (value as string).ToUpper();
            }
            return value;
        }
    }
}
