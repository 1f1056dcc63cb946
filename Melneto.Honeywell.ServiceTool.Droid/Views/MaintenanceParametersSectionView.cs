/*
 * Fragment that pages through parameter sections and offers a Reset all menu item. A view pager
 * gets a fragment adapter built on the child fragment manager, so its pages are nested fragments
 * of this one. Whenever the view model's DefaultParameterSetId changes, the adapter is told its
 * data changed so the pages refresh. Reset all runs the view model's ResetAllCommand.
 */
using System;
using Android.OS;

using Android.Runtime;
using Android.Views;
using Droid.Controls.ViewPager;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using System.Linq.Expressions;

namespace Droid.Views
{
    public class MaintenanceParametersSectionView : BaseFragment<MaintenanceParametersSectionViewModel>
    {
        private const int ResetAllMenuItemId = 1845;
        /// <summary>
        /// Kept in a field, so the fragment holds a reference to the subscription for as long as it
        /// lives.
        /// </summary>
        private MvxPropertyChangedListener _viewModelDefaultParameterSetChangedListener;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            HasOptionsMenu = true;

            var view = this.BindingInflate(Resource.Layout.maintenance_parameters_section_view, null);

            var viewPager = view.FindViewById<SectionsViewPager>(Resource.Id.pager_container);

            // ChildFragmentManager ties the page fragments to this fragment rather than to the
            // activity.
            viewPager.Adapter = new SectionsFragmentPagerAdapter(ChildFragmentManager);

            // The closure captures this viewPager, so each change refreshes the pager built in
            // this OnCreateView call.
            _viewModelDefaultParameterSetChangedListener = new MvxPropertyChangedListener(ViewModel)
                .Listen<int>(() => ViewModel.DefaultParameterSetId,
                    () => { viewPager.Adapter.NotifyDataSetChanged(); });
            
            return view;
        }

        [Obsolete]
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add(0, ResetAllMenuItemId, 0, LocalizedStrings.GetString("ResetAll"));
            menu.GetItem(0).SetShowAsAction(ShowAsAction.IfRoom);
        }

        [Obsolete]
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == ResetAllMenuItemId)
            {
                // The null-conditional call means a missing command does nothing, but the item
                // still counts as handled.
                ViewModel.ResetAllCommand?.Execute();

                // Returning true marks the item handled, so it is not passed on.
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
