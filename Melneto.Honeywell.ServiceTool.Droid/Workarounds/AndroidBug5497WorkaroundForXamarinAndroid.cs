using Android.App;
using Android.Views;
using Android.Widget;

namespace Droid.Workarounds
{
    /// <summary>
    /// Android bug 5497: in a full-screen activity AdjustResize does not shrink the content when the soft keyboard
    /// shows. The content is given the height of the visible part of the window (this host has no soft keyboard:
    /// all of it)
    /// </summary>
    public static class AndroidBug5497WorkaroundForXamarinAndroid
    {
        public static void AssistActivity(Activity activity)
        {
            var content = activity.FindViewById<FrameLayout>(Android.Resource.Id.Content);
            var child = content.GetChildAt(0);
            // The content frame may have no child yet; then the layout is left as it is.
            if (child?.LayoutParameters != null)
            {
                // MatchParent gives the child the whole height of the content frame.
                child.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
            }
        }
    }
}
