/*
 * Runtime error detail activity that shows a plain list bound to its view model. It uses the
 * simple_list_view layout, a non-predictive linear layout manager and general templates.
 */
using Android.App;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity]
    public class RuntimeErrorDetailView : BaseActivityView<RuntimeErrorDetailViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.simple_list_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var mvxRecyclerView = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.list);
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                // Separators at the start and the end of the list are switched off for this
                // screen.
                mvxRecyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector { ShowBeginAndEndSeparators = false };
                // Nested scrolling is turned off, the same as in RecyclerBaseActivity.
                mvxRecyclerView.NestedScrollingEnabled = false;
            }
        }
    }
}
