/*
 * Wraps any managed value in a HolderHelper, a Java.Lang.Object subclass, so it can pass through
 * Android APIs that expect Java objects, and ConvertBack unwraps it again.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;

namespace Droid.Converters
{
    public class JavaStringToStringConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new HolderHelper<object>(value);
        }

        /// <summary>
        /// Returns the wrapped value for a HolderHelper&lt;object&gt;; null input and any other
        /// Java object, including a HolderHelper with another type argument, give null.
        /// </summary>
        public static object ConvertBack(Java.Lang.Object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is HolderHelper<object>)
            {
                return (value as HolderHelper<object>).Value;
            }
            return null;
        }

        public static HolderHelper<object> Convert(object value)
        {
            return new HolderHelper<object>(value);
        }
    }

    /// <summary>
    /// Java-side holder whose read-only Value field carries the managed value.
    /// </summary>
    public class HolderHelper<T> : Java.Lang.Object
    {
        public readonly T Value;

        public HolderHelper(T value)
        {
            Value = value;
        }
    }
}
