/*
 * An AppCompatButton whose typeface is loaded from an app font asset, with the weight picked from
 * a styled attribute. Constructors that get attrs read the style text from the RobotoTextView
 * styleable and map it to a Light, Medium, Bold or regular font file; the others use the regular
 * file.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using AndroidX.AppCompat.Widget;
using _Microsoft.Android.Resource.Designer;
using System;

namespace Droid.Controls
{
    public class RobotoButton : AppCompatButton
    {
        /// <summary>
        /// The parsed font style; it stays at its default value when no attrs are given.
        /// </summary>
        private FontStyle FontStyle;


        public RobotoButton(Context context)
            : base(context)
        {
            SetTypeFace();
        }

        public RobotoButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetTypeFace(attrs);
        }

        public RobotoButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            SetTypeFace(attrs);
        }

        public RobotoButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            SetTypeFace();
        }

        private void SetTypeFace(IAttributeSet attrs = null)
        {
            var fontPath = "fonts/Roboto-Regular.ttf";
            if (attrs != null)
            {
                // Reads index 0 of the styleable as text. Enum.TryParse is case-sensitive here
                // and, on a missing or unknown value, sets FontStyle to its default value.
                Enum.TryParse(Context.ObtainStyledAttributes(attrs, ResourceConstant.Styleable.RobotoTextView).GetString(0), out FontStyle);

                // Styles without a case of their own fall to the regular font file.
                switch (FontStyle)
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

            // The weight comes from the chosen font file itself, so the style passed is Normal.
            this.SetTypeface(Typeface.CreateFromAsset(Context.Assets, fontPath), TypefaceStyle.Normal);
        }
    }
}
