/*
 * A LinearLayoutManager that reports no support for predictive item animations, so RecyclerView
 * skips the predictive pre-layout pass and uses simple item animations. The constructors only
 * forward to the base class.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace Droid.Controls
{
    public class NoPredictiveItemAnimationsLinearLayoutManager : LinearLayoutManager
    {
        public NoPredictiveItemAnimationsLinearLayoutManager(nint javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public NoPredictiveItemAnimationsLinearLayoutManager(Context context)
            : base(context)
        {
        }

        public NoPredictiveItemAnimationsLinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr,
            int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public NoPredictiveItemAnimationsLinearLayoutManager(Context context, int orientation, bool reverseLayout)
            : base(context, orientation, reverseLayout)
        {
        }

        /// <summary>
        /// Returning false is the only change from the base LinearLayoutManager.
        /// </summary>
        public override bool SupportsPredictiveItemAnimations()
        {
            return false;
        }
    }
}
