/*
 * Activity that only supplies the initial_setup_view layout, and like the retry screen, it is not
 * kept in history.
 */
using Android.App;
using Android.OS;
using Android.Views;

using Android.Widget;
using Droid.Controls;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity(NoHistory = true)]
    public class InitialSetupView : BaseActivityView<InitialSetupViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.initial_setup_view;
        }
    }
}
