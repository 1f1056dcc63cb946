/*
 * A Material text input that loads its font from an asset chosen by a styled attribute and adds
 * bindable hooks. Each text change runs TextChangedCommand when it can execute, then invokes the
 * TextChanged handler. Focus changes pass through a ThrottledEventHandler into FocusChanged, which
 * calls GotFocus or LostFocus. MaxLength and MaxLines are exposed as settable properties so they
 * can be bound.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Droid.Events;
using Google.Android.Material.TextField;
using _Microsoft.Android.Resource.Designer;
using Java.Lang;

namespace Droid.Controls
{
    public class RobotoEditText : TextInputEditText
    {
        private int _maxLength;
        private FontStyle _fontStyle;

        /// <summary>
        /// Executed with a null parameter, and only when CanExecute(null) returns true.
        /// </summary>
        public ICommand TextChangedCommand { get; set; }

        public RobotoEditText(Context context)
            : base(context)
        {
            SetTypeFace();
        }

        public RobotoEditText(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetTypeFace(attrs);
        }

        public RobotoEditText(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            SetTypeFace(attrs);
        }

        protected RobotoEditText(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            SetTypeFace();
        }

        public EventHandler GotFocus { get; set; }

        public EventHandler LostFocus { get; set; }

        public EventHandler TextChanged { get; set; }

        public int MaxLength
        {
            get => _maxLength;
            set
            {
                _maxLength = value;

                // A positive value replaces all input filters with one length filter; for 10,
                // input past 10 characters is rejected. Zero or less leaves the current filters in
                // place.
                if (_maxLength > 0) SetFilters(new IInputFilter[] { new InputFilterLengthFilter(value) });
            }
        }

        /// <summary>
        /// Wraps SetMaxLines so the line limit can be set through a property.
        /// </summary>
        public int MaxLines
        {
            get => base.MaxLines;
            set => SetMaxLines(value);
        }

        public void FocusChanged(object sender, FocusChangeEventArgs args)
        {
            // HasFocus decides which of the two handlers runs; a missing handler is skipped.
            if (args.HasFocus)
                GotFocus?.Invoke(sender, args);
            else
                LostFocus?.Invoke(sender, args);
        }

        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            // The base runs first; the command then runs before the TextChanged handler.
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);

            if (TextChangedCommand?.CanExecute(null) == true) TextChangedCommand.Execute(null);
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, start, lengthBefore, lengthAfter));
        }

        private void SetTypeFace(IAttributeSet attrs = null)
        {
            var fontPath = "fonts/Roboto-Regular.ttf";
            if (attrs != null)
            {
                // Parsed case-sensitively from the first value of the RobotoTextView styleable; on
                // failure _fontStyle takes its default value.
                System.Enum.TryParse(Context.ObtainStyledAttributes(attrs, ResourceConstant.Styleable.RobotoTextView).GetString(0), out _fontStyle);

                switch (_fontStyle)
                {
                    case FontStyle.Light:
                        {
                            fontPath = "fonts/Roboto-Light.ttf";
                            break;
                        }
                    case FontStyle.Medium:
                        {
                            fontPath = "fonts/Roboto-Medium.ttf";
                            break;
                        }
                    case FontStyle.Bold:
                        {
                            fontPath = "fonts/Roboto-Bold.ttf";
                            break;
                        }
                    default:
                        {
                            fontPath = "fonts/Roboto-Regular.ttf";
                            break;
                        }
                }
            }

            // Normal style, since the weight is already in the chosen font file.
            SetTypeface(Typeface.CreateFromAsset(Context.Assets, fontPath), TypefaceStyle.Normal);

            // Every constructor reaches this line once, so the throttled focus handler is attached
            // once per instance.
            FocusChange += ThrottledEventHandler.Create<FocusChangeEventArgs>(FocusChanged, 1500);
        }
    }
}
