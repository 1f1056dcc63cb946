/*
 * Home fragment shown inside the main view model's content frame; it sets a linear layout manager
 * on its list when the layout has one.
 */
using Android.App;
using Android.OS;
using Android.Runtime;

using Android.Views;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace Droid.Views
{
    /// <summary>
    /// Places the fragment in content_frame of the MainViewModel view without adding it to the back
    /// stack. Register gives the Java side the fixed class name droid.views.HomeView.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: false)]
    [Register("droid.views.HomeView")]
    public class HomeView : BaseMainFragment<HomeViewModel>
    {
        public override int GetLayoutResource()
        {
            return Resource.Layout.home_view;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.homeRecyclerView);
            // A layout without homeRecyclerView is returned unchanged.
            if (recyclerView == null)
            {
                return view;
            }

            recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
            return view;
        }
    }
}
