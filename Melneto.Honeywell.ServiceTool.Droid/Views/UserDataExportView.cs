/*
 * Opens the user data export screen as an activity with its own layout, and shows a close icon
 * instead of an up arrow in the action bar.
 */
using Android.App;
using Android.OS;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using AndroidX.AppCompat.App;
using MvvmCross.Platforms.Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.DroidX.RecyclerView;
using Droid.Helpers;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Controls;
using MvvmCross.Presenters.Hints;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace Droid.Views
{
    [Activity]
    public class UserDataExportView : RecyclerBaseActivity<UserDataExportViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.view_user_data_export;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // SupportActionBar is null when no action bar has been set for this activity, so the
            // icon change is skipped in that case.
            if (SupportActionBar != null)
            {
                // Replaces whatever up icon was set during base.OnCreate, so the home button shows
                // as a close button on this screen.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.close);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }
    }
}
