/*
 * Converts between raw device values and scaled real values, chosen by a recipe's Snifit code. The
 * Snifit text is parsed as hexadecimal and looked up in a static table of rules. Each rule holds a
 * raw range, forward and reverse scale functions, a resolution, a unit and a raw data type.
 * Raw-to-real applies the scale function and then adds the recipe's optional ValueOffset.
 * Real-to-raw first subtracts the offset, then applies the reverse function and truncates to int.
 * Every method shares the one table, and none of them modify it.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    internal class SniffitsValueConverter
    {
        #region private static readonly Dictionary<int, SnifitConversionRule> SnifitConversionRules

        /// <summary>
        /// Keys are the integers that hex-parsed Snifit text yields, so Snifit "25" selects key 37
        /// and "5C" selects key 92. The lambdas work on double, so x / 10 is real division: under
        /// rule 8, raw 1234 becomes 123.4, and reverse 123.4 * 10 gives 1234. Rules 31 and 35 keep
        /// only the low seven bits, and rule 37 decodes a two-byte version. These three throw
        /// NotSupportedException in reverse. Rules 26 to 29 shift by one, so rule 26 maps raw 0 to
        /// real 1.
        /// </summary>
        private static readonly Dictionary<int, SnifitConversionRule> SnifitConversionRules =
             new Dictionary<int, SnifitConversionRule>
             {
                { 1, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 50, ScaleFunction = x => x * 50, ReverseScaleFunction = x => x/ 50, Unit = ComboxValueTypeUnit.Rpm, DataType = typeof(byte) } },
                { 2, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 30, ScaleFunction = x => x * 30, ReverseScaleFunction = x => x /30, Unit = ComboxValueTypeUnit.MilliEuroHour, DataType = typeof(byte) } },
                { 3, new SnifitConversionRule{ Minimum = 0, Maximum = 1, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(int) } },
                { 4, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Counts, DataType = typeof(byte) } },
                { 5, new SnifitConversionRule{ Minimum = -128, Maximum = 127, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Counts, DataType = typeof(sbyte) } },
                { 6, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Counts, DataType = typeof(ushort) } },
                { 7, new SnifitConversionRule{ Minimum = -32768, Maximum = 32767, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Counts, DataType = typeof(short) } },
                { 8, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 0.1, ScaleFunction = x => x / 10, ReverseScaleFunction = x => x * 10, Unit = ComboxValueTypeUnit.Counts, DataType = typeof(ushort) } },
                { 9, new SnifitConversionRule{ Minimum = -32768, Maximum = 32767, Resolution = 0.1, ScaleFunction = x => x / 10, ReverseScaleFunction = x => x * 10, Unit = ComboxValueTypeUnit.Counts, DataType = typeof(short) } },
                { 10, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 0.1, ScaleFunction = x => x / 10, ReverseScaleFunction = x => x * 10, Unit = ComboxValueTypeUnit.Joule, DataType = typeof(byte) } },
                { 11, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.MilliEuroHour, DataType = typeof(byte) } },
                { 12, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 0.1, ScaleFunction = x => x / 10, ReverseScaleFunction = x => x * 10, Unit = ComboxValueTypeUnit.Percent, DataType = typeof(byte) } },
                { 13, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.EuroGram, DataType = typeof(byte) } },
                { 14, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.MemsPulses, DataType = typeof(byte) } },
                { 15, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.CubicCentimeterMinute, DataType = typeof(byte) } },
                { 16, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.CubicCentimeterMinute, DataType = typeof(ushort) } },
                { 17, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 200, ScaleFunction = x => x * 200, ReverseScaleFunction = x => x / 200, Unit = ComboxValueTypeUnit.PressureOffset, DataType = typeof(byte) } },
                { 18, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.InchInchOfWater, DataType = typeof(byte) } },
                { 19, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.DecipascalDeciPascal, DataType = typeof(byte) } },
                { 20, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Kilopascal, DataType = typeof(byte) } },
                { 21, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Kilopascal, DataType = typeof(ushort) } },
                { 22, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 23, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 24, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(byte) } },
                { 25, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 26, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x + 1, ReverseScaleFunction = x => x - 1, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(byte) } },
                { 27, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 1, ScaleFunction = x => x - 1, ReverseScaleFunction = x => x + 1, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(byte) } },
                { 28, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x + 1, ReverseScaleFunction = x => x - 1, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 29, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x - 1, ReverseScaleFunction = x => x + 1, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 30, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 20, ScaleFunction = x => x * 20, ReverseScaleFunction = x => x / 20, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(byte) } },
                { 31, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => (long)x & 127, ReverseScaleFunction = x => throw new NotSupportedException(), Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 32, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 33, new SnifitConversionRule{ Minimum = 0, Maximum = 35535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 34, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 35, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => (long)x & 127, ReverseScaleFunction = x => throw new NotSupportedException(), Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 36, new SnifitConversionRule{ Minimum = 0, Maximum = 255, Resolution = 10, ScaleFunction = x => x * 10, ReverseScaleFunction = x => x / 10, Unit = ComboxValueTypeUnit.InchInchOfWater, DataType = typeof(byte) } },
                { 37, new SnifitConversionRule{ Minimum = 0, Maximum = 65535, Resolution = 1, ScaleFunction = x => ConvertToRealVersion((long)x), ReverseScaleFunction = x => throw new NotSupportedException(), Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(ushort) } },
                { 92, new SnifitConversionRule{ Minimum = -128, Maximum = 127, Resolution = 1, ScaleFunction = x => x, ReverseScaleFunction = x => x, Unit = ComboxValueTypeUnit.Celsius, DataType = typeof(sbyte) } },
                { 93, new SnifitConversionRule{ Minimum = -128, Maximum = 127, Resolution = 0.1, ScaleFunction = x => x / 10, ReverseScaleFunction = x => x * 10, Unit = ComboxValueTypeUnit.AngulaDegree, DataType = typeof(sbyte) } },
                { 94, new SnifitConversionRule{ Minimum = -128, Maximum = 127, Resolution = 0.1, ScaleFunction = x => x / 10, ReverseScaleFunction = x => x * 10, Unit = ComboxValueTypeUnit.Unspecific, DataType = typeof(sbyte) } }
     };
        #endregion

        /// <summary>
        /// One conversion entry. Minimum and Maximum are raw bounds, and each converter scales them
        /// before exposing them.
        /// </summary>
        private class SnifitConversionRule
        {
            public double Minimum { get; set; }
            public double Maximum { get; set; }
            public Func<double, double> ScaleFunction { get; set; }
            /// <summary>
            /// Should invert ScaleFunction; for rules where it throws, ConvertFromRealValueToRaw
            /// cannot be used.
            /// </summary>
            public Func<double, double> ReverseScaleFunction { get; set; }
            /// <summary>
            /// Step size in real units, copied to ComboxValue unchanged with no scaling.
            /// </summary>
            public double Resolution { get; set; }
            public ComboxValueTypeUnit Unit { get; set; }
            /// <summary>
            /// Raw storage type of the value, returned by GetDataType and copied to
            /// ComboxValue.DataType.
            /// </summary>
            public Type DataType { get; set; }
        }

        /// <summary>
        /// A null recipe throws NullReferenceException here, since there is no explicit check. Bad
        /// Snifit text throws ArgumentException from the rule lookup.
        /// </summary>
        public static Type GetDataType(ComboxRecipe recipe)
        {
            return GetSnifitConversionRule(recipe.Snifit).DataType;
        }

        /// <summary>
        /// Convert the value from raw value to real value
        /// </summary>
        public static double ConvertFromRawToRealValue(int rawValue, ComboxRecipe recipe)
        {
            // Throws ArgumentException, not ArgumentNullException, so callers catching the latter
            // will not see it.
            if (recipe == null)
            {
                throw new ArgumentException("ComboxValue or ComboxRecipe cannot be null.");
            }
            var snifitConversionRule = GetSnifitConversionRule(recipe.Snifit);

            // The int widens to double before scaling. Under rule 9, raw -25 gives -2.5; with a
            // ValueOffset of 40 the result is 37.5.
            double newValue = snifitConversionRule.ScaleFunction(rawValue);
            if (recipe.ValueOffset.HasValue)
            {
                newValue += recipe.ValueOffset.Value;
            }

            return newValue;
        }

        /// <summary>
        /// Convert the value from raw value to real value
        /// </summary>
        public static void ConvertFromRawToRealValue(ComboxValue comboxValue, ComboxRecipe recipe)
        {
            // Guards both arguments; either being null throws the same ArgumentException.
            if (recipe == null || comboxValue == null)
            {
                throw new ArgumentException("ComboxValue or ComboxRecipe cannot be null.");
            }
            var snifitConversionRule = GetSnifitConversionRule(recipe.Snifit);

            // Value is overwritten in place, so on entry it must hold a raw value. A second call
            // on the same object would scale the already scaled number again.
            comboxValue.Value = snifitConversionRule.ScaleFunction(comboxValue.Value);
            // Bounds come from the rule, not from comboxValue, so any earlier Minimum and Maximum
            // are replaced. Rule 12 turns 0..255 into 0..25.5, and rule 26 turns it into 1..256.
            comboxValue.Minimum = snifitConversionRule.ScaleFunction(snifitConversionRule.Minimum);
            comboxValue.Maximum = snifitConversionRule.ScaleFunction(snifitConversionRule.Maximum);
            comboxValue.Resolution = snifitConversionRule.Resolution;
            comboxValue.Unit = snifitConversionRule.Unit;
            comboxValue.DataType = snifitConversionRule.DataType;
            // The offset is added after scaling and is applied to Value and both bounds, so they
            // stay consistent.
            if (recipe.ValueOffset.HasValue)
            {
                comboxValue.Value += recipe.ValueOffset.Value;
                comboxValue.Minimum += recipe.ValueOffset.Value;
                comboxValue.Maximum += recipe.ValueOffset.Value;
            }
        }

        /// <summary>
        /// Convert the values from raw value to real value
        /// </summary>
        public static void ConvertFromRawToRealValue(IEnumerable<ComboxValue> comboxNumericValues, ComboxRecipe recipe)
        {
            // Every item goes through the single-value overload with the same recipe, so the rule
            // is looked up again per item. An empty sequence changes nothing.
            foreach (var item in comboxNumericValues)
            {
                ConvertFromRawToRealValue(item, recipe);
            }
        }

        /// <summary>
        /// Convert the value from real value to raw value
        /// </summary>
        public static int ConvertFromRealValueToRaw(double value, ComboxRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentException("ComboxRecipe cannot be null.");
            }

            // The offset is removed before reverse scaling, which undoes the forward order. Under
            // rule 9 with ValueOffset 40, real 37.5 becomes -2.5 and then raw -25.
            if (recipe.ValueOffset.HasValue)
            {
                value -= recipe.ValueOffset.Value;
            }

            var snifitConversionRule = GetSnifitConversionRule(recipe.Snifit);


            // The cast truncates toward zero: under rule 1, real 1290 / 50 = 25.8 becomes raw 25.
            // The result is not clamped to the rule's Minimum or Maximum. Rules 31, 35 and 37
            // throw NotSupportedException here.
            return (int)snifitConversionRule.ReverseScaleFunction(value);
        }

        /// <summary>
        /// Convert the values from real value to raw value
        /// </summary>
        public static IEnumerable<int> ConvertFromRealValueToRaw(IEnumerable<double> values, ComboxRecipe recipe)
        {
            // An iterator, so nothing runs until it is enumerated. A null recipe or bad Snifit
            // therefore throws at enumeration time, not when this method is called.
            foreach (var item in values)
            {
                yield return ConvertFromRealValueToRaw(item, recipe);
            }
        }

        /// <summary>
        /// Looks up only the unit. Like GetDataType it throws NullReferenceException on a null
        /// recipe and ArgumentException on unknown Snifit text.
        /// </summary>
        public static ComboxValueTypeUnit GetUnitForRecipe(ComboxRecipe recipe)
        {
            return GetSnifitConversionRule(recipe.Snifit).Unit;
        }

        /// <summary>
        /// The text is read as hexadecimal, so "10" means rule 16, not rule 10. HexNumber allows
        /// surrounding whitespace but not a "0x" prefix, and null text fails to parse.
        /// </summary>
        private static SnifitConversionRule GetSnifitConversionRule(string snifitText)
        {
            if (int.TryParse(snifitText, NumberStyles.HexNumber, null, out int snifit) == false)
            {
                throw new ArgumentException($"Snifit text value is not number.");
            }
            // Valid hex with no table entry, for example "26" (38), is rejected here.
            if (SnifitConversionRules.ContainsKey(snifit) == false)
            {
                throw new ArgumentException($"No convert rule for snifit with value {snifit}.");
            }

            return SnifitConversionRules[snifit];
        }

        /// <summary>
        /// Packs two bytes into a decimal version. The high byte (minorVersion) becomes the integer
        /// part and the low byte (majorVersion) becomes the digits after the point. Raw 0x0312 has
        /// low byte 18 and high byte 3, so it yields 3.18.
        /// </summary>
        private static double ConvertToRealVersion(long rawValue)
        {
            long majorVersion = rawValue & 0xFF;
            long minorVersion = (rawValue >> 8) & 0xFF;

            // The digit count is floor(log10) + 1, so 18 has two digits and is divided by 100 to
            // give 0.18. A zero low byte skips Log10, which would be negative infinity, and adds
            // nothing.
            double fractional = majorVersion > 0
                ? majorVersion / Math.Pow(10, (int)(Math.Log10(majorVersion) + 1))
                : 0;

            return minorVersion + fractional;
        }
    }
}
