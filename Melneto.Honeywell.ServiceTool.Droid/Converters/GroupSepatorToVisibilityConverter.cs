/*
 * Turns a section group separator type into a view visibility, with the converter parameter naming
 * which side of the separator the bound view draws.
 */
using System;
using System.Globalization;
using Android.Views;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class GroupSepatorToVisibilityConverter : MvxValueConverter<SectionGroupSeparatorType>
    {
        protected override object Convert(SectionGroupSeparatorType value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a string; a missing or non-string parameter throws
            // ArgumentNullException.
            var parameterStr = parameter as string;
            if (parameterStr == null)
                throw new ArgumentNullException();

            switch (parameterStr)
            {
                // "BeginOrMiddle" hides the view only for ToEndOfSection, and "EndOrMiddle" hides
                // it only for FromBeginOfSection; every other type stays Visible.
                case "BeginOrMiddle":
                    return value == SectionGroupSeparatorType.ToEndOfSection ? ViewStates.Gone : ViewStates.Visible;
                case "EndOrMiddle":
                    return value == SectionGroupSeparatorType.FromBeginOfSection ? ViewStates.Gone : ViewStates.Visible;
                // Any other parameter text throws ArgumentException.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
