/*
 * Maps a ButtonType to an Android color resource id for binding: Secondary gives white and Special
 * gives the dark red color.
 */
using System;
using System.Globalization;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class ButtonCellTypeColorConverter : MvxValueConverter<ButtonType>
    {
        protected override object Convert(ButtonType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case ButtonType.Secondary:
                    return Resource.Color.white;
                case ButtonType.Special:
                    return Resource.Color.honeywell_red_dark;
            }
            // Any ButtonType other than these two reaches this throw, so the binding fails instead
            // of picking a fallback color.
            throw new ArgumentException();
        }
    }
}
