/*
 * Paints a solid colour line at the bottom of each visible RecyclerView child, with an optional
 * left inset in dp. OnDrawOver asks the virtual OnShowSeparatorAfterItem for each child, so
 * subclasses can veto single separators. DividerLastItemMode decides how the last visible child is
 * treated.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

namespace Droid.Controls.RecyclerViewItemDecoration
{
    /// <summary>
    /// None gives the last visible child a zero-height divider. Show draws it inset, and
    /// ShowFullWidth draws it from the left edge.
    /// </summary>
    public enum DividerLastItemMode
    {
        None,
        Show,
        ShowFullWidth
    }
    public class SolidColorDividerItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _divider;
        private readonly Rect _dividerBounds;
        private readonly int _paddingLeft;
        private readonly DividerLastItemMode _lastItemMode;

        public SolidColorDividerItemDecoration(Context context, int paddingLeft = 0, DividerLastItemMode lastItemMode = DividerLastItemMode.Show, int resColorId = Resource.Color.separator, int height =1 )
        {
            var gradient = new GradientDrawable();
            gradient.SetShape(ShapeType.Rectangle);
            // The height is converted from dp to pixels, which becomes IntrinsicHeight: 1dp at
            // density 2 gives 2px.
            gradient.SetSize(0, (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, height, context.Resources.DisplayMetrics));
            gradient.SetColor(ContextCompat.GetColor(context, resColorId));

            _paddingLeft = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, paddingLeft,context.Resources.DisplayMetrics);
            _divider = gradient;
            // No bounds have been set on the new drawable yet, so the copied Left is 0. The inset
            // therefore comes from _paddingLeft alone.
            _dividerBounds = _divider.CopyBounds();
            _lastItemMode = lastItemMode;
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = _dividerBounds.Left + _paddingLeft;
            var right = parent.Width - parent.PaddingRight;
            var count = parent.ChildCount;
            for (var i = 0; i < count; i++)
            {
                var child = parent.GetChildAt(i);
                var showSeparator = OnShowSeparatorAfterItem(child, parent);
                if (!showSeparator) 
                    continue;

                var childLayoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;
                var top = child.Bottom + childLayoutParams.BottomMargin;
                // The line is drawn upward inside the child's own bottom edge: bottom 300 and
                // height 2px give bounds 298 to 300.
                var bottom = top;

                // For the last child in None mode, top stays equal to bottom, so the rectangle has
                // no height and nothing shows.
                if (i < count-1 || _lastItemMode != DividerLastItemMode.None)
                {
                    top = top - _divider.IntrinsicHeight;
                    // "Last" means the last attached child, not the last adapter item.
                    if (i == count - 1 && _lastItemMode == DividerLastItemMode.ShowFullWidth)
                    {
                        // left is shared across iterations, but this happens only on the final
                        // one, so earlier children keep the inset.
                        left = left - _paddingLeft;
                    }
                }

                _divider.SetBounds(left, top, right, bottom);
                _divider.Draw(c);
            }
        }

        /// <summary>
        /// The default shows a separator after every child.
        /// </summary>
        public virtual bool OnShowSeparatorAfterItem(View child, RecyclerView recyclerView)
        {
            return true;
        }
    }
}
