/*
 * Runtime section activity built on the shared list activity. It uses a layout with a bottom
 * button and adds a Reset Error toolbar action. The action is present only while the view model
 * reports IsResetAvailable. The menu is kept in a field, and every change of that property clears
 * and rebuilds it through SetMenu. Selecting the action runs the view model's reset errors
 * command.
 */
using Android.App;
using Android.Views;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using System.ComponentModel;

namespace Droid.Views
{
    [Activity]
    public class RuntimeSectionView : RecyclerBaseActivity<RuntimeSectionViewModel>
    {
        private const int ResetErrorMenuItemId = 2463;
        /// <summary>
        /// Assigned before the PropertyChanged subscription, so SetMenu never runs while this field
        /// is null.
        /// </summary>
        private IMenu menu;

        public RuntimeSectionView()
        {
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IsResetAvailable))
            {
                SetMenu();
            }
        }

        protected override int GetLayoutResource()
        {
            // Replaces the base recycler layout; the base list setup still needs a list with the
            // shared id in this layout.
            return Resource.Layout.simple_list_with_bottom_button_view;
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            this.menu = menu;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            SetMenu();
            return true;
        }

        private void SetMenu()
        {
            // Clearing first means the menu holds at most the single reset item, however often it
            // is rebuilt.
            menu.Clear();
            if (ViewModel.IsResetAvailable)
            {
                menu.Add(0, ResetErrorMenuItemId, 0, ViewModel.GetLocalizedString("ResetError"));
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_clear);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == ResetErrorMenuItemId)
            {
                ViewModel.ResetErrorsCommand?.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
