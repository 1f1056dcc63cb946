/*
 * Activity for the general combox connection screen that sets only its layout and a cross up icon.
 * NoHistory keeps it out of the back stack once the user leaves it.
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
    public class ConnectToComboxGeneralView : Base.BaseActivityView<ConnectToComboxGeneralViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.connectToComboxGeneralLayout;
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (SupportActionBar != null)
            {
                // Shows a cross instead of the default arrow in the up position.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.cross_white);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }
    }
}
