/*
 * Activity that shows the combox reconnect layout during reflash. Its empty OnBackPressed override
 * ignores the back button, so back cannot close the screen.
 */
using System;
using Android.App;
using Android.Content.PM;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity]
    public class ReflashComboxReconnectView : BaseActivityView<ReflashComboxReconnectViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.reflash_combox_reconnect;
        }

        [Obsolete]
        public override void OnBackPressed()
        {

        }
    }
}
