/*
 * Confirms that parameters were saved. The base inflates the layout, and this class only shows a
 * close icon as the home button, leaving back and home to the base handling.
 */
using Droid.Helpers;
using Droid.Views;
using Droid.Views.Base;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using MvvmCross.Platforms.Android.Views;

namespace Droid.Views
{
    [Activity]
    public class MBRParametersSavedView : BaseActivityView<MBRParametersSavedViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_parameters_saved;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // icon of action bar
            if (SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_close_white_24dp);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }
    }
}
