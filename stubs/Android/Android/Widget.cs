// Stand-in for the Android host: Android.Widget: text views whose text changes raise their events, buttons that a
// test can press (PerformClick), radio groups, popups and layouts (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>Setting the text raises OnTextChanged, TextChanged and AfterTextChanged, as typing does.</summary>
        public string Text
        {
            get => _text;
            set
            {
                var before = _text.Length;
                _text = value ?? string.Empty;
                var text = new Java.Lang.String(_text);
                OnTextChanged(text, 0, before, _text.Length);
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before, _text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public string Hint { get; set; }
        public float TextSize { get; set; }
        public GravityFlags Gravity { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public void SetWidth(int pixels)
        {
        }

        public void SetHeight(int pixels)
        {
        }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
        }

        public void SetTextColor(ColorStateList colors)
        {
        }

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        /// <summary>
        /// The filters are ignored, so setting Text is never limited or changed by them, unlike
        /// Android.
        /// </summary>
        public void SetFilters(IInputFilter[] filters)
        {
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                {
                    return;
                }

                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A tap toggles the button, then clicks it.</summary>
        public override bool PerformClick()
        {
            if (Enabled)
            {
                Toggle();
            }

            return base.PerformClick();
        }

        public virtual void Toggle() => Checked = !Checked;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>A radio button checks itself on a tap (never unchecks) and tells its RadioGroup.</summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
            {
                (Parent as RadioGroup)?.Check(Id);
            }

            Checked = true;
        }
    }

    /// <summary>
    /// Setting a child button's Checked directly does not update CheckedRadioButtonId or uncheck
    /// the others, unlike Android, whose group reacts to every child's checked change; only Check
    /// and a tap keep the group in step.
    /// </summary>
    public class RadioGroup : LinearLayout
    {
        private static int _nextId = 0x00FF0000;

        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int CheckedRadioButtonId { get; private set; } = -1;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Gives a radio button without an id a generated one, as the group does.</summary>
        public override void AddView(View child)
        {
            if (child is RadioButton && child.Id == -1)
            {
                child.Id = Interlocked.Increment(ref _nextId);
            }

            base.AddView(child);
        }

        public void Check(int id)
        {
            if (id == CheckedRadioButtonId)
            {
                return;
            }

            CheckedRadioButtonId = id;
            for (var i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton button)
                {
                    button.Checked = button.Id == id;
                }
            }

            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Indeterminate { get; set; }
        /// <summary>
        /// Setting Progress raises no event and is not clamped to a range, unlike Android.
        /// </summary>
        public int Progress { get; set; }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context)
        {
        }

        /// <summary>
        /// Nothing in this stub raises ProgressChanged, unlike Android, which raises it whenever
        /// the progress changes.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public class ProgressChangedEventArgs : EventArgs
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The bitmap is not stored or shown here, unlike Android.
        /// </summary>
        public void SetImageBitmap(Bitmap bm)
        {
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        /// <summary>
        /// The view gets a null Context here, unlike Android, whose wrapper wraps an existing Java
        /// object.
        /// </summary>
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
        {
        }

        public Orientation Orientation { get; set; }
        public float WeightSum { get; set; }

        public void SetHorizontalGravity(GravityFlags horizontalGravity)
        {
        }

        public void SetVerticalGravity(GravityFlags verticalGravity)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// The weight is dropped, unlike Android, which uses it to share spare space among
            /// children.
            /// </summary>
            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
            }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Shown popups stand in AndroidHost.Windows until dismissed.</summary>
    public class PopupWindow : Java.Lang.Object
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public View ContentView { get; set; }
        public bool Focusable { get; set; }

        public event EventHandler DismissEvent;

        public void SetBackgroundDrawable(Drawable background)
        {
        }

        /// <summary>
        /// The gravity and offsets are ignored, and the popup is only recorded as shown.
        /// </summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            AndroidHost.AddWindow(this);
        }

        public void Dismiss()
        {
            if (AndroidHost.RemoveWindow(this))
            {
                DismissEvent?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>Not drawn on this host: Show does nothing.</summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new();

        public void Show()
        {
        }
    }

    public interface ISectionIndexer
    {
        int GetPositionForSection(int sectionIndex);
        int GetSectionForPosition(int position);
        Java.Lang.Object[] GetSections();
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
}
