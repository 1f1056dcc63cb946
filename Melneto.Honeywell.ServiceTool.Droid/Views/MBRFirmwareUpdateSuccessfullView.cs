/*
 * Shown after a successful firmware update. The up button is hidden, and back runs the view
 * model's CloseCommand instead of finishing the activity.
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
    public class MBRFirmwareUpdateSuccessfullView : BaseActivityView<MBRFirmwareUpdateSuccessfullViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_firmware_update_success;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar?.SetDisplayHomeAsUpEnabled(false);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // If home is selected, it takes the same path as back, and both end in CloseCommand.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // The null-conditional calls make back do nothing while the view model or its command
            // is missing.
            ViewModel?.CloseCommand?.Execute();
        }
    }
}
