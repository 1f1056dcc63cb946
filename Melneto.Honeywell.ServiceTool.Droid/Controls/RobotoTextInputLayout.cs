using Android.Content;
using Android.Util;
using Google.Android.Material.TextField;

namespace Droid.Controls
{
    /// <summary>
    /// Material TextInputLayout with an extra ErrorMessage property for binding. Only the code and
    /// XML constructors are provided.
    /// </summary>
    public class RobotoTextInputLayout : TextInputLayout
    {
        public RobotoTextInputLayout(Context context)
            : base(context)
        {
        }

        public RobotoTextInputLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The error shown under the input while ErrorEnabled is set
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
