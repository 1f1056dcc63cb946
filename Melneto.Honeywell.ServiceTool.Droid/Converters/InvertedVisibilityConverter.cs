/*
 * Inverts the usual visibility check: false, blank text, empty collections and null make the view
 * Visible, while true, non-blank text, non-empty collections and other non-null objects hide it. A
 * parameter of "Invisible", compared ignoring case, hides with Invisible so the view keeps its
 * layout space; otherwise hidden means Gone.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Android.Views;
using MvvmCross.Converters;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;

namespace Droid.Converters
{
    public class InvertedVisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibilityWhenHidden = ViewStates.Gone;
            if (String.Equals(parameter as String, "Invisible", StringComparison.OrdinalIgnoreCase))
            {
                visibilityWhenHidden = ViewStates.Invisible;
            }

            if (value is bool)
            {
                return (value as bool?) == true ? visibilityWhenHidden : ViewStates.Visible;
            }

            // Strings are tested before IEnumerable because a string also enumerates as
            // characters, and here whitespace-only text counts as empty.
            if (value is string)
            {
                return string.IsNullOrWhiteSpace((string)value) ? ViewStates.Visible : visibilityWhenHidden;
            }

            if (value is IEnumerable)
            {
                // Any() stops at the first element, so only one item is read to decide emptiness.
                return !((IEnumerable)value).Cast<object>().Any() ? ViewStates.Visible : visibilityWhenHidden;
            }

            return value != null ? visibilityWhenHidden : ViewStates.Visible;
        }
    }
}
