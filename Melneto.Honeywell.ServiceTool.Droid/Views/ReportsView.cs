/*
 * Reports fragment that the presentation attribute places in the main view model's content frame.
 * GetLayoutResource names the reports_view layout. OnCreateView takes the view produced by the
 * base fragment and configures its list with a non-predictive linear layout manager, general
 * templates and a gray divider decoration. If no list is found, the view is returned unchanged.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Droid.Views
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("droid.views.ReportsView")]
    public class ReportsView : BaseMainFragment<ReportsViewModel>
    {
        public override int GetLayoutResource()
        {
            return Resource.Layout.reports_view;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var mvxRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.list);
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                mvxRecyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector();
                // Unlike the section fragments, this divider is created with 16 rather than 0 as
                // its second argument.
                mvxRecyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 16, Resource.Color.divider_gray, 1));
            }

            return view;
        }
    }
}
