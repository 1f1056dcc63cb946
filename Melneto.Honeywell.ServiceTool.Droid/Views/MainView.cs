/*
 * Hosts the main screen: a drawer menu list and a content frame whose fragments MvvmCross swaps.
 * On each fragment change the activity closes the drawer, marks the matching menu entry, keeps the
 * fragment's view model and listens to its property changes. When that view model implements
 * IMultiSelectViewModel, the action bar offers an edit mode that is stored in the view model
 * itself. Switching it rebuilds the menu, swaps the home icon between menu and close, and shows
 * the selection count as the title.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Google.Android.Material.FloatingActionButton;
using Android.Content;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Commands;
using Android.Webkit;

namespace Droid.Views
{
    [Activity]
    public class MainView : BaseActivityView<MainViewModel>
    {
        /// <summary>
        /// These are ids for the items this activity adds to the options menu; they must differ
        /// from each other and from Android.Resource.Id.Home.
        /// </summary>
        private const int EditMenuItemId = 0x11c7;
        private const int DeleteMenuItemId = 0x4c8;

        private AndroidX.DrawerLayout.Widget.DrawerLayout _drawerLayout;
        private ActionBarDrawerToggle _drawerToggle;
        private MvxRecyclerView _recyclerView;
        private LinearLayout _drawerContent;
        private ViewModelBase _fragmentViewModel;

        /// <summary>
        /// Reads false when there is no fragment view model or it lacks IMultiSelectViewModel, and
        /// setting it is then ignored. Otherwise the value lives in the view model, and the action
        /// bar is refreshed.
        /// </summary>
        private bool EditMode
        {
            get => (_fragmentViewModel as IMultiSelectViewModel)?.MultiSelectModeEnabled == true;
            set
            {
                if (!(_fragmentViewModel is IMultiSelectViewModel multiSelectViewModel))
                    return;

                multiSelectViewModel.MultiSelectModeEnabled = value;

                RefreshEditModeControls();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // This is checked before the drawer toggle, so in edit mode home leaves edit mode
            // instead of opening the drawer.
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

            if (EditMode && item.ItemId == DeleteMenuItemId)
            {
                if (!(_fragmentViewModel is IMultiSelectViewModel multiSelectViewModel))
                    return true;

                // The selection is deleted, then edit mode is left so the menu falls back to the
                // Edit item.
                multiSelectViewModel.DeleteSelectedCommand.Execute();

                EditMode = false;

                return true;
            }

            // Other items, including home outside edit mode, go to the drawer toggle, which opens
            // or closes the drawer.
            if (_drawerToggle.OnOptionsItemSelected(item))
            {
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Each branch adds a single item, so index 0 is that item: Delete with an icon in edit
            // mode, Edit when there are items to select, and nothing otherwise.
            if (EditMode)
            {
                menu.Add(0, DeleteMenuItemId, 0, LocalizedStrings.GetString("Delete"));
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
                menu.GetItem(0).SetIcon(Resource.Drawable.delete);
            }
            else if ((_fragmentViewModel as IMultiSelectViewModel)?.AnyItems == true)
            {
                menu.Add(0, EditMenuItemId, 0, LocalizedStrings.GetString("Edit"));
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
            }

            return true;
        }

        protected override int GetLayoutResource()
        {
            return Resource.Layout.main_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _drawerLayout = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            _recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            _drawerContent = FindViewById<LinearLayout>(Resource.Id.drawer_content);
            _recyclerView?.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
            _recyclerView?.AddItemDecoration(new DrawableDividerItemDecoration(this, Resource.Drawable.simple_divider));

            // The toggle ties the drawer to the home button and must exist before OnPostCreate and
            // OnOptionsItemSelected run.
            _drawerToggle = new ActionBarDrawerToggle(this, _drawerLayout, Resource.String.open_drawer, Resource.String.close_drawer);
            _drawerLayout?.AddDrawerListener(_drawerToggle);

            var closeIv = FindViewById<ImageView>(Resource.Id.close_drawer_iv);

            if (closeIv != null)
            {
                closeIv.Click += CloseClick;
            }

            // _fragmentViewModel is still null here, so no title is set until OnFragmentChanged.
            RefreshTitle();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // The toggle is synced with the drawer's restored state before the menu icon is set as
            // the home indicator.
            _drawerToggle.SyncState();

            SupportActionBar?.SetHomeAsUpIndicator(Resource.Drawable.ic_menu_white_24dp);
            SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
        }

        private void CloseClick(object sender, EventArgs e)
        {
            _drawerLayout.CloseDrawer(_drawerContent);
        }

        public void OnFragmentChanging(AndroidX.Fragment.App.FragmentTransaction ft, AndroidX.Fragment.App.Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // Turns edit mode off on the outgoing view model and drops its handler, so it no
            // longer changes the title.
            EditMode = false;

            if (_fragmentViewModel != null)
            {
                _fragmentViewModel.PropertyChanged -= FragmentViewModelPropertyChanged;
            }
        }

        public void OnFragmentChanged(AndroidX.Fragment.App.FragmentTransaction ft, AndroidX.Fragment.App.Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request, IMvxFragmentView fragmentView)
        {
            // This acts on the previous view model, because _fragmentViewModel is replaced only
            // below.
            EditMode = false;

            if (_drawerLayout != null && _drawerContent != null)
            {
                _drawerLayout.CloseDrawer(_drawerContent);
            }

            var viewModelType = request.ViewModelType;
            ViewModel.ChangeSelectedMenuItem(viewModelType);

            _fragmentViewModel = ((IMvxView)fragmentView).ViewModel as ViewModelBase;

            if (_fragmentViewModel != null)
            {
                _fragmentViewModel.PropertyChanged += FragmentViewModelPropertyChanged;
            }

            // The Edit item and the title depend on the new view model, so both are rebuilt.
            SupportActionBar?.InvalidateOptionsMenu();
            RefreshTitle();
        }

        private void FragmentViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only the selection count and the title appear in the action bar, so other properties
            // are ignored.
            if (args.PropertyName == nameof(IMultiSelectViewModel.NumberOfSelectItems) ||
                args.PropertyName == nameof(ViewModelBase.Title))
            {
                RefreshTitle();
            }
        }

        private void RefreshEditModeControls()
        {
            SupportActionBar.InvalidateOptionsMenu();

            SupportActionBar.SetHomeAsUpIndicator(EditMode
                ? global::Droid.Resource.Drawable.ic_close_white_24dp
                : global::Droid.Resource.Drawable.ic_menu_white_24dp);

            RefreshTitle();
        }

        private void RefreshTitle()
        {
            if (SupportActionBar != null && _fragmentViewModel != null)
            {
                // In edit mode with 3 selected items, the title reads "3" and the subtitle is
                // cleared; otherwise the fragment title and this view model's subtitle show.
                SupportActionBar.Title = EditMode
                    ? ((IMultiSelectViewModel)_fragmentViewModel).NumberOfSelectItems.ToString()
                    : _fragmentViewModel.Title;

                SupportActionBar.Subtitle = EditMode
                    ? null
                    : ViewModel.SubTitle;
            }
        }
    }
}
