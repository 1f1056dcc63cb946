/*
 * Shown when an operation is completed. The base inflates its layout, and this class only replaces
 * the up arrow with a close icon when an action bar exists. Back and home keep the base handling,
 * since neither is overridden here.
 */
using Drawable = Android.Graphics.Drawables.Drawable;
using Droid.Helpers;
using Droid.Services;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Android.Views;
using Android.Content;

namespace Droid.Views
{
    [Activity]
    public class MBROperationCompletedView : BaseActivityView<MBROperationCompletedViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_operation_completed;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // icon of action bar
            if(SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_close_white_24dp);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }
    }
}
