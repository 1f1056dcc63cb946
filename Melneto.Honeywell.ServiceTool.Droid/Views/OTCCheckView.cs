/*
 * Fragment that binds the OTC check layout to its view model and configures the list inside it.
 * The list gets a linear layout manager without predictive item animations, action row templates
 * and a solid gray divider decoration.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Droid.Views
{
    public class OTCCheckView : BaseFragment<OTCCheckViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated through binding with no parent view, so the view is not attached to the
            // container here; the returned view is attached later.
            var view = this.BindingInflate(Resource.Layout.otc_check_view, null);

            var mvxRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.list);
            // If the layout has no list, the view is still returned, only left unconfigured.
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                mvxRecyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                mvxRecyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 0, Resource.Color.divider_gray, 1));
            }

            return view;
        }
    }
}
