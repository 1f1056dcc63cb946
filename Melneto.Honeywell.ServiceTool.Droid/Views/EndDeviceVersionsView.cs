/*
 * Activity that lists end device versions in a recycler view, with a clear icon as the toolbar up
 * indicator and general item templates for the rows.
 */
using Android.App;
using Android.OS;

using Android.Views;
using Droid.Controls;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Views
{
    /// <summary>
    /// SingleTask keeps at most one instance of this activity in its task, and launching it again
    /// reuses that instance.
    /// </summary>
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class EndDeviceVersionsView : RecyclerBaseActivity<EndDeviceVersionsViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.recycler_view_layout_bottom_refresh_ios_skin;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Toolbar Config
            if (SupportActionBar != null)
            {
                // Replaces the default up arrow with a clear icon; SetDisplayHomeAsUpEnabled makes
                // it visible.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_clear_24dp);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }

            var recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // A layout without recyclerView skips list setup.
            if (recyclerView != null)
            {
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                recyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector();
            }
        }
    }
}
