/*
 * Fragment that binding-inflates the maintenance error history layout. It sets up the list with a
 * linear layout manager, action item templates and section dividers.
 */
using Android.OS;

using Android.Views;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Droid.Views
{
    public class MaintenanceErrorHistoryView : BaseFragment<MaintenanceErrorHistoryViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded, and the bound view inflated next is what the fragment
            // shows.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.maintenance_error_history_view, null);
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // A layout without recyclerView is returned with no list setup.
            if (recyclerView != null)
            {
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                // The selector picks each row's template, and the decoration adds section
                // dividers.
                recyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                recyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 0,
                    Resource.Color.alpha_divider_color, 1));
            }

            return view;
        }
    }
}
