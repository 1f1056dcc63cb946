/*
 * Draws a drawable as a horizontal divider under every visible RecyclerView child. The divider
 * spans the parent's width inside its left and right padding. Its height is the drawable's
 * intrinsic height.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

namespace Droid.Controls.RecyclerViewItemDecoration
{
    public class DrawableDividerItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _divider;

        /// <summary>
        /// The drawable is resolved from resources through ContextCompat. A null context throws
        /// before any lookup.
        /// </summary>
        public DrawableDividerItemDecoration(Context context, int drawableId)
        {
            if (context == null)
                throw new ArgumentNullException();
            _divider = ContextCompat.GetDrawable(context, drawableId);
        }

        public DrawableDividerItemDecoration(Drawable drawable)
        {
            if (drawable == null)
                throw new ArgumentNullException();
            _divider = drawable;
        }

        /// <summary>
        /// This runs after the children are drawn, so the divider paints over them. The last
        /// visible child also gets one.
        /// </summary>
        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;
            var count = parent.ChildCount;
            for (var i = 0; i < count; i++)
            {
                var child = parent.GetChildAt(i);
                var lp = (RecyclerView.LayoutParams) child.LayoutParameters;
                // The divider starts below the child's bottom margin: bottom 200, margin 4 and a
                // 2px drawable give bounds 204 to 206.
                var top = child.Bottom + lp.BottomMargin;
                var bottom = top + _divider.IntrinsicHeight;
                _divider.SetBounds(left, top, right, bottom);
                _divider.Draw(c);
            }
        }
    }

}
