/*
 * Activity for the login screen that pads its container by the status bar height, so content
 * starts below the status bar.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    /// <summary>
    /// NoHistory means back from the next screen will not return to the login screen.
    /// </summary>
    [Activity(NoHistory = true)]
    public class LoginView : BaseActivityView<LoginViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.login_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            FindViewById<RelativeLayout>(Resource.Id.container)?.SetPadding(0, GetStatusBarHeight(), 0, 0);
        }
    }
}
