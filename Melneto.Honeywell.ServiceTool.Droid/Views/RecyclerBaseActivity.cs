/*
 * Generic base activity for screens that consist of one bound list. It supplies a default recycler
 * layout. After the base OnCreate has run, it configures the list with a non-predictive linear
 * layout manager and general templates. A subclass layout that lacks a list with the same id
 * leaves the list unconfigured.
 */
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;

namespace Droid.Views
{
    public class RecyclerBaseActivity<T> : BaseActivityView<T>
        where T : ViewModelBase
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.recycler_base_activity;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var mvxRecyclerView = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.list);
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                mvxRecyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector();
                mvxRecyclerView.NestedScrollingEnabled = false;
            }
        }
    }
}
