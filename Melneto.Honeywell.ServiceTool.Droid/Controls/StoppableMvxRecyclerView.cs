using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Controls
{
    /// <summary>
    /// A list whose vertical scrolling can be stopped while an item takes the touches (the knob of OTCChart)
    /// </summary>
    public class StoppableMvxRecyclerView : MvxRecyclerView
    {
        public StoppableMvxRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public bool StopVerticalScroll { get; set; }

        /// <summary>
        /// While the flag is set, touches are reported unhandled and skip the list's own scrolling.
        /// Child views still receive them.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) => !StopVerticalScroll && base.OnTouchEvent(e);
    }
}
