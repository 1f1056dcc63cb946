/*
 * Activity for the combox connection screen, kept out of the back stack by NoHistory. It sets top
 * padding on its root layout so that content starts below the status bar.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity(NoHistory = true)]
    public class ConnectToComboxView : Base.BaseActivityView<ConnectToComboxViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.connectToComboxLayout;
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var globalLayout = FindViewById<RelativeLayout>(Resource.Id.globalLayout);

            // Padding equals the status bar height; the call is skipped if the layout has no
            // globalLayout.
            globalLayout?.SetPadding(0, GetStatusBarHeight(), 0, 0);
        }
    }
}
