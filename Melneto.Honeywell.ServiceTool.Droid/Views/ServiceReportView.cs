/*
 * Service report activity that lists operations. A floating button opens a new-operation dialog,
 * and a toolbar edit mode allows multi-selection and deletion. EditMode wraps the view model's
 * MultiSelectModeEnabled flag; setting it also rebuilds the menu, swaps the up icon and refreshes
 * the title. In edit mode the title shows the number of selected items and the menu offers Delete.
 * Outside edit mode the view model's title and subtitle are shown, and Edit appears only when
 * there are items. The title also follows NumberOfSelectItems through the view model's
 * PropertyChanged event.
 */
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    /// <summary>
    /// SingleTask keeps one instance of this activity in its task; starting it again reuses that
    /// instance instead of stacking a copy.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTask)]
    public class ServiceReportView : BaseActivityView<ServiceReportViewModel>
    {
        /// <summary>
        /// Matched in OnOptionsItemSelected; OnCreateOptionsMenu adds at most one of these two
        /// items at a time.
        /// </summary>
        private const int EditMenuItemId = 4551;
        private const int DeleteMenuItemId = 1224;
        /// <summary>
        /// Kept so that OnResume can dismiss a dialog that is still showing.
        /// </summary>
        private DialogView _dialog;

        private bool EditMode
        {
            get => ViewModel.MultiSelectModeEnabled;
            set
            {
                // The view model is written first, so RefreshEditModeControls reads the new mode.
                ViewModel.MultiSelectModeEnabled = value;
                RefreshEditModeControls();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var mvxRecyclerView = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.list);
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                mvxRecyclerView.ItemTemplateSelector = new OperationRecyclerTemplateSelector();
                mvxRecyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(
                    this,
                    64,
                    Resource.Color.divider_gray,
                    1));
            }

            FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.fab).Click
                += Fab_Click;

            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;

            // Tapping the toolbar itself runs the view model's edit command, which is separate
            // from the Edit menu item.
            Toolbar.Click += (sender, args) => ViewModel.EditCommand?.Execute();
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(ViewModel.NumberOfSelectItems):
                    RefreshTitle();
                    break;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // InvalidateOptionsMenu makes this method run again, so the branch always follows the
            // current EditMode.
            if (EditMode)
            {
                menu.Add(0, DeleteMenuItemId, 0,
                    LocalizedStrings.GetString("Delete"));
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
                menu.GetItem(0).SetIcon(Resource.Drawable.ic_delete_white);
            }
            else if (ViewModel?.AnyItems == true)
            {
                // Reached only outside edit mode with at least one item; a null view model or an
                // empty list gives an empty menu.
                menu.Add(0, EditMenuItemId, 0, LocalizedStrings.GetString("Edit"));
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
            }

            // Returns true even when nothing was added, so the menu is still displayed.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // In edit mode, Home leaves edit mode instead of navigating; outside edit mode it
            // falls through to the base handling.
            if (EditMode && item.ItemId == Android.Resource.Id.Home)
            {
                EditMode = false;
                return true;
            }

            if (item.ItemId == EditMenuItemId)
            {
                EditMode = true;
                return true;
            }

            // Delete acts only in edit mode; after the command runs, edit mode is left, which
            // rebuilds the menu and the title.
            if (EditMode && item.ItemId == DeleteMenuItemId)
            {
                ViewModel.DeleteSelectedCommand.Execute();
                EditMode = false;
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void Fab_Click(object sender, System.EventArgs e)
        {
            // Each click creates a new DialogView, and the field then points to it instead of any
            // earlier one.
            _dialog = new DialogView(ViewModel.Dialog, Resource.Layout.newOperation);
            _dialog.Show(SupportFragmentManager, ViewModel.Dialog.Title);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A dialog still showing when the activity resumes is dismissed; a null DialogView or
            // a null inner dialog counts as not showing.
            if(_dialog?.Dialog?.IsShowing == true)
            {
                _dialog.Dismiss();
            }
        }

        protected override int GetLayoutResource()
        {
            return Resource.Layout.service_report_view;
        }

        private void RefreshEditModeControls()
        {
            // Invalidating makes Android call OnCreateOptionsMenu again, so Edit or Delete matches
            // the new mode.
            SupportActionBar.InvalidateOptionsMenu();
            SupportActionBar.SetHomeAsUpIndicator(EditMode ? Resource.Drawable.ic_clear : Resource.Drawable.ic_back);
            RefreshTitle();
        }

        private void RefreshTitle()
        {
            // For example, in edit mode with 3 selected items the title reads "3" and the subtitle
            // is cleared; outside edit mode Title and SubTitle come back.
            SupportActionBar.Title = EditMode ? ViewModel.NumberOfSelectItems.ToString() : ViewModel.Title;
            SupportActionBar.Subtitle = EditMode ? null : ViewModel.SubTitle;
        }
    }
}
