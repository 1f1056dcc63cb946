/*
 * Activity for installing firmware that shows install_firmware_view, with a clear icon as the
 * toolbar up indicator.
 */
using Android.App;
using Android.OS;

using Android.Views;
using Droid.Controls;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Views
{
    [Activity]
    public class InstallFirmwareView : BaseActivityView<InstallFirmwareViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.install_firmware_view;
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
    }
}
