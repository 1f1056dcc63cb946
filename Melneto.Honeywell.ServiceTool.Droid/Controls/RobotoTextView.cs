/*
 * A TextView whose typeface is loaded from bundled Roboto font assets, picked by a style attribute
 * in the layout; built from code, it uses the regular font.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using _Microsoft.Android.Resource.Designer;

namespace Droid.Controls
{
    public class RobotoTextView : TextView
    {
        public RobotoTextView(Context context)
            : base(context)
        {
            SetTypeFace();
        }

        public RobotoTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetTypeFace(attrs);
        }

        private void SetTypeFace(IAttributeSet attrs = null)
        {
            var fontStyle = FontStyle.Book;
            if (attrs != null)
            {
                // A missing or unparsable attribute makes TryParse set fontStyle to the enum's
                // zero value. Any style other than Light, Medium or Bold maps to Roboto-Regular.
                Enum.TryParse(Context.ObtainStyledAttributes(attrs, ResourceConstant.Styleable.RobotoTextView).GetString(0),
                    out fontStyle);
            }

            var fontPath = fontStyle switch
            {
                FontStyle.Light => "fonts/Roboto-Light.ttf",
                FontStyle.Medium => "fonts/Roboto-Medium.ttf",
                FontStyle.Bold => "fonts/Roboto-Bold.ttf",
                _ => "fonts/Roboto-Regular.ttf"
            };

            SetTypeface(Typeface.CreateFromAsset(Context.Assets, fontPath), TypefaceStyle.Normal);
        }
    }
}
