/*
 * Fragment that shows a dialog section as a sectioned action list. It adds a Reset All action to
 * the options menu, which runs ResetAllCommand.
 */
using Android.OS;
using Android.Views;
using Droid.Controls;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.DroidX.RecyclerView;
using Droid.Helpers;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Droid.Controls.RecyclerViewItemDecoration;
using Melneto.Honeywell.ServiceTool.Localization;

namespace Droid.Views
{
    public class DialogSectionView : Base.BaseFragment<DialogSectionViewModel>
    {
        private const int ResetAllMenuItemId = 3356;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // A fragment's OnCreateOptionsMenu is called only while HasOptionsMenu is true.
            HasOptionsMenu = true;

            // Inflate layout.

            var view = this.BindingInflate(Resource.Layout.dialogSectionLayout, null);
            var Recycler = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);

            if (Recycler != null)
            {
                Recycler.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                Recycler.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                // Section dividers use colorPrimaryDark.
                Recycler.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 0, Resource.Color.colorPrimaryDark, 1));
            }

            return view;
        }

        [System.Obsolete]
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // The title comes from LocalizedStrings directly rather than from the view model.
            menu.Add(0, ResetAllMenuItemId, 0, LocalizedStrings.GetString("ResetAll"));
            // GetItem(0) is the Reset All item only when the menu held no items before it was
            // added.
            menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
        }

        [System.Obsolete]
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Other ids go to the base class.
            if (item.ItemId == ResetAllMenuItemId)
            {
                // Reset all

                ViewModel.ResetAllCommand?.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
