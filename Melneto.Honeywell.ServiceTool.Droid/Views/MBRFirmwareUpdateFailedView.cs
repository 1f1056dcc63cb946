/*
 * Shown after a failed firmware update. It shows a close icon as the home button and sends both
 * that button and the back button to the view model's CloseCommand, which then handles leaving the
 * screen.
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
using System;

namespace Droid.Views
{
    [Activity]
    public class MBRFirmwareUpdateFailedView : BaseActivityView<MBRFirmwareUpdateFailedViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_firmware_update_failed;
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

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home goes through OnBackPressed so both buttons take the same path.
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // Base is not called, so the activity stays open unless CloseCommand navigates away; a
            // null view model or command makes back do nothing.
            ViewModel?.CloseCommand?.Execute();
        }
    }
}
