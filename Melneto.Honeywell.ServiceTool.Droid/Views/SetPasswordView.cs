using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Droid.Views.Base;
using Droid.Workarounds;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    /// <summary>
    /// Sets the password view.
    /// </summary>
    [Activity(NoHistory = true)]
    public class SetPasswordView : BaseActivityView<SetPasswordViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.login_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The keyboard is shown when the window gets focus, and the window resizes around it.
            Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateAlwaysVisible);
        }

        // On Android 9 optionally there could be a cutout (notch) at the top or at the bottom of the display.

        public override void OnAttachedToWindow()
        {

            base.OnAttachedToWindow();
            // Get status bar height and cutout (notch) height and set padding for view

            int padding = Math.Max(GetStatusBarHeight(), GetCutoutHeight());
            // Uses the larger of the two heights as top padding, so 24 and 32 give 32. A layout
            // without loginView is left as is.
            FindViewById<RelativeLayout>(Resource.Id.loginView)?.SetPadding(0,padding,0,0);

        }
    }
}
