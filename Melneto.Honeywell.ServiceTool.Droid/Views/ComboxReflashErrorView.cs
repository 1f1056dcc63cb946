/*
 * The activity of ComboxReflashErrorViewModel showing firmware_update_failed_view. Back runs
 * CloseCommand instead of the default back handling, and does nothing without a view model.
 */
using System;
using Android.App;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity]
    public class ComboxReflashErrorView : BaseActivityView<ComboxReflashErrorViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.firmware_update_failed_view;
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            ViewModel?.CloseCommand?.Execute();
        }
    }
}
