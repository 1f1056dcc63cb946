/*
 * Firmware installation screen: it hides the up button and overrides back with an empty method, so
 * back presses neither close the activity nor navigate.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Android.App;
using Android.OS;
using Droid.Views.Base;

namespace Droid.Views
{
    [Activity]
    public class MBRInstallFirmwareView : BaseActivityView<MBRInstallFirmwareViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_install_firmware;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar?.SetDisplayHomeAsUpEnabled(false);
        }

        [System.Obsolete]
        public override void OnBackPressed()
        {
        }
    }
}
