using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.Core.Widget;

namespace Droid.Controls
{
    /// <summary>
    /// A scroll view whose vertical scrolling can be stopped while a child takes the touches (the graph)
    /// </summary>
    public class StoppableNestedScrollView : NestedScrollView
    {
        public StoppableNestedScrollView(Context context)
            : base(context)
        {
        }

        public StoppableNestedScrollView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Set by the child that takes the touches, and cleared when it is done with them.
        /// </summary>
        public bool StopVerticalScroll { get; set; }

        /// <summary>
        /// While set, touches never reach NestedScrollView's scroll handling, so the view stays
        /// still.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) => !StopVerticalScroll && base.OnTouchEvent(e);
    }
}
