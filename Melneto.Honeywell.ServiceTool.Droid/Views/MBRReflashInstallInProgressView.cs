/*
 * Activity that shows the MBR reflash install-in-progress layout. Its empty OnBackPressed override
 * ignores the back button, so back cannot close this screen.
 */
using Android.App;
using Android.Content.PM;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using System;

namespace Droid.Views
{
    [Activity]
    public class MBRReflashInstallInProgressView : BaseActivityView<MBRReflashInstallInProgressViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_reflash_install_in_progress;
        }

        [Obsolete]
        public override void OnBackPressed()
        {

        }
    }
}
