// Stand-in for the Android host: Google.Android.Material (Material components for Android) (plain classes, only the
// members Melneto.Honeywell.ServiceTool.Droid calls).
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public abstract class BaseTransientBottomBar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
    }

    /// <summary>Not drawn on this host: Show does nothing.</summary>
    public class Snackbar : BaseTransientBottomBar
    {
        private Snackbar()
        {
        }

        public static Snackbar Make(View view, string text, int duration) => new();

        /// <summary>
        /// The text and handler are dropped in this stub, so no action button ever exists.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> clickHandler) => this;

        public void Show()
        {
        }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : ViewGroup
    {
        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// No tabs are made in this stub. Material builds one tab per page of the pager's adapter.
        /// </summary>
        public void SetupWithViewPager(global::AndroidX.ViewPager.Widget.ViewPager viewPager, bool autoRefresh)
        {
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
        {
        }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool ErrorEnabled { get; set; }
    }
}
