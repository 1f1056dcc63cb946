/*
 * Activity for a successful firmware update screen. The clear icon in the toolbar and the back
 * button both end in the view model's CloseCommand rather than normal back navigation.
 */
using System;
using Android.App;
using Android.OS;

using Android.Views;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;

namespace Droid.Views
{
    [Activity]
    public class FirmwareUpdateSuccessfullView : BaseActivityView<FirmwareUpdateSuccessfullViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.firmware_update_successfull_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Toolbar Config
            if (SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_clear_24dp);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the id the toolbar up button sends; it is handled here and reported as
            // consumed.
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // Skipping base.OnBackPressed leaves closing to the command; a null view model or
            // command makes back a no-op.
            ViewModel?.CloseCommand?.Execute();
        }
    }
}
