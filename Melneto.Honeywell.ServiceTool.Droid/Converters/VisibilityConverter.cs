/*
 * Converts a value to a view visibility: true, non-blank text, non-empty collections and other
 * non-null objects are Visible, while false, blank text, empty collections and null are hidden. A
 * parameter of "Invisible", compared ignoring case, hides with Invisible and keeps layout space;
 * otherwise hidden means Gone.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Android.Views;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class VisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibilityWhenHidden = ViewStates.Gone;
            if (string.Equals(parameter as string, "Invisible", StringComparison.OrdinalIgnoreCase))
            {
                visibilityWhenHidden = ViewStates.Invisible;
            }

            if (value is bool)
            {
                return (value as bool?) == true ? ViewStates.Visible : visibilityWhenHidden;
            }

            // Tested before IEnumerable because strings enumerate as characters; whitespace-only
            // text counts as empty.
            if (value is string)
            {
                return !string.IsNullOrWhiteSpace((string)value) ? ViewStates.Visible : visibilityWhenHidden;
            }

            if (value is IEnumerable)
            {
                return ((IEnumerable)value).Cast<object>().Any() ? ViewStates.Visible : visibilityWhenHidden;
            }

            return value != null ? ViewStates.Visible : visibilityWhenHidden;
        }
    }
}
