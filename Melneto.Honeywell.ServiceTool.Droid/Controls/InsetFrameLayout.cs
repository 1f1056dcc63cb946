/*
 * A FrameLayout that passes window insets on to its children, including children added after the
 * insets arrived. It registers itself as its own insets listener and hierarchy change listener.
 * OnApplyWindowInsets stores the latest insets and dispatches them to each current child, and
 * OnChildViewAdded replays the stored insets to each new child.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;

namespace Droid.Controls
{
    internal class InsetFrameLayout : FrameLayout, ViewGroup.IOnHierarchyChangeListener, IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Null until the first inset pass; children added before then get nothing from
        /// OnChildViewAdded.
        /// </summary>
        private WindowInsetsCompat mInsets;

        public InsetFrameLayout(Context context) : base(context)
        {
            init();
        }

        public InsetFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            init();
        }

        public InsetFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            init();
        }

        private void init()
        {
            ViewCompat.SetOnApplyWindowInsetsListener(this, this);
            SetOnHierarchyChangeListener(this);
        }

        public WindowInsetsCompat OnApplyWindowInsets(View v, WindowInsetsCompat insets)
        {
            mInsets = insets;
            // Each child receives the same insets object, which is returned unchanged to the
            // caller.
            for (var i = 0; i < ChildCount; i++) ViewCompat.DispatchApplyWindowInsets(GetChildAt(i), insets);
            return insets;
        }

        public void OnChildViewAdded(View parent, View child)
        {
            // Nothing to replay before any insets have been received.
            if (mInsets == null) return;
            ViewCompat.DispatchApplyWindowInsets(child, mInsets);
        }

        /// <summary>
        /// Removal needs no action; the stored insets stay for later children.
        /// </summary>
        public void OnChildViewRemoved(View parent, View child)
        {
        }
    }
}
