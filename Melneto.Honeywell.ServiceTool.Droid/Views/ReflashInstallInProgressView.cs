/*
 * Activity that shows the reflash install-in-progress layout. Its empty OnBackPressed override
 * swallows the back button, so the user cannot leave by pressing back.
 */
using System;
using Android.App;
using Android.Content.PM;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;

namespace Droid.Views
{
    [Activity]
    public class ReflashInstallInProgressView : BaseActivityView<ReflashInstallInProgressViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.reflash_install_in_progress;
        }

        [Obsolete]
        public override void OnBackPressed()
        {

        }
    }
}
