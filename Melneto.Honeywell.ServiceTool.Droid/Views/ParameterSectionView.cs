/*
 * Fragment for a parameter section. It shows the section list with the same layout manager, action
 * templates and divider as the section fragments. When the view model offers it, a Reset All
 * toolbar action is added. The action is created in OnCreateOptionsMenu and recognised in
 * OnOptionsItemSelected by a fixed item id.
 */
using System;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Droid.Views
{
    public class ParameterSectionView : BaseFragment<ParameterSectionViewModel>
    {
        /// <summary>
        /// Id given to the Reset All item and matched in OnOptionsItemSelected; no other item in
        /// the same menu may use it.
        /// </summary>
        private const int ResetAllMenuItemId = 8347;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Without this flag Android never calls this fragment's OnCreateOptionsMenu, and the
            // reset action would not appear.
            HasOptionsMenu = true;
            var view = this.BindingInflate(Resource.Layout.section_view, null);

            var mvxRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.list);
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                mvxRecyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                mvxRecyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 0, Resource.Color.divider_gray, 1));
            }

            return view;
        }

        [Obsolete]
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // HasResetButton is read only when the menu is built; later changes do not add or
            // remove the item here.
            if (ViewModel.HasResetButton)
            {
                menu.Add(0, ResetAllMenuItemId, 0, LocalizedStrings.GetString("ResetAll"));
                // Index 0 is the reset item just added, as long as the menu was empty before it;
                // it is kept visible in the action bar.
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
            }
        }

        [Obsolete]
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == ResetAllMenuItemId)
            {
                // A null command is skipped, but the selection still counts as handled.
                ViewModel.ResetAllCommand?.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
