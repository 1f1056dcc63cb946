/*
 * Combines two numeric binding values by shifting the first operand right by the second, as an
 * MvvmCross value combiner. Each mix of double, long, decimal and null has its own override. Every
 * override reports success, and the result is either a long or null.
 */
using MvvmCross.Binding.Combiners;

namespace Droid.Cobiners
{
    public class BitsShiftRightCombiner : MvxNumericOnlyValueCombiner
    {
		/// <summary>
		/// The long cast truncates a fractional first operand toward zero, and the int cast
		/// truncates the count. C# then uses only the low six bits of the count: 9.7 and 1.2 give 9
		/// &gt;&gt; 1 = 4, and a count of 65 shifts by 1. The shift keeps the sign, so -8 &gt;&gt;
		/// 1 gives -4.
		/// </summary>
		protected override bool CombineDoubleAndDouble(double input1, double input2, out object value) { value = (long) input1 >> (int) input2; return true; }
		protected override bool CombineDoubleAndLong(double input1, long input2, out object value) { value = (long) input1 >> (int) input2; return true; }
		protected override bool CombineDoubleAndDecimal(double input1, decimal input2, out object value) { value = (long) input1 >> (int) input2; return true; }
		/// <summary>
		/// If either operand is null, the result is null rather than a number.
		/// </summary>
		protected override bool CombineDoubleAndNull(double input1, out object value) { value = null; return true; }

		protected override bool CombineLongAndDouble(long input1, double input2, out object value) { value = input1 >> (int) input2; return true; }
		protected override bool CombineLongAndLong(long input1, long input2, out object value) { value = input1 >> (int) input2; return true; }
		protected override bool CombineLongAndDecimal(long input1, decimal input2, out object value) { value = input1 >> (int) input2; return true; }
		protected override bool CombineLongAndNull(long input1, out object value) { value = null; return true; }

		/// <summary>
		/// A decimal outside the long range makes this cast throw OverflowException.
		/// </summary>
		protected override bool CombineDecimalAndDouble(decimal input1, double input2, out object value) { value = (long) input1 >> (int) input2; return true; }
		protected override bool CombineDecimalAndLong(decimal input1, long input2, out object value) { value = (long) input1 >> (int) input2; return true; }
		protected override bool CombineDecimalAndDecimal(decimal input1, decimal input2, out object value) { value = (long) input1 >> (int) input2; return true; }
		protected override bool CombineDecimalAndNull(decimal input1, out object value) { value = null; return true; }

		protected override bool CombineNullAndDouble(double input2, out object value) { value = null; return true; }
		protected override bool CombineNullAndLong(long input2, out object value) { value = null; return true; }
		protected override bool CombineNullAndDecimal(decimal input2, out object value) { value = null; return true; }
		protected override bool CombineTwoNulls(out object value) { value = null; return true; }
    }
}
