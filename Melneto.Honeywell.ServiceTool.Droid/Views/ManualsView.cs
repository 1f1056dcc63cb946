/*
 * Shows the manuals list as a fragment placed into MainViewModel's content_frame, so MainView
 * hosts it and reacts to its view model on change. The base fragment inflates the layout; this
 * class only configures the list.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Droid.Views
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false)]
    [Register("droid.views.ManualsView")]
    public class ManualsView : BaseMainFragment<ManualsViewModel>
    {
        public override int GetLayoutResource()
        {
            return Resource.Layout.manuals_view;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The list is looked up in the view returned by the base and skipped if the layout has
            // none. Items get their layouts from ActionRecyclerTemplateSelector, and section
            // dividers are drawn in the section background colour.
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.list);

            if (recyclerView != null)
            {
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                recyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                recyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context,
                    16,
                    Resource.Color.section_background, 1
                ));
            }

            return view;
        }
    }
}
