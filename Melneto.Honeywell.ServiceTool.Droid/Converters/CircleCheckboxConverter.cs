/*
 * Picks the active radio-button drawable id only when the nullable bool is true; both false and
 * null give the inactive drawable.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class CircleCheckboxConverter : MvxValueConverter<bool?>
    {
        protected override object Convert(bool? value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == true ? Resource.Drawable.radiobutton_active : Resource.Drawable.radiobutton_inactive;
        }
    }
}
