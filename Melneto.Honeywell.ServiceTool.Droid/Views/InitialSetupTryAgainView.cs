/*
 * Activity that only supplies the initial_setup_try_again_view layout; NoHistory drops it from
 * history once the user leaves.
 */
using Android.App;
using Android.OS;

using Android.Views;
using Droid.Controls;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity(NoHistory = true)]
    public class InitialSetupTryAgainView : BaseActivityView<InitialSetupTryAgainViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.initial_setup_try_again_view;
        }
    }
}
