/*
 * Activity that browses database profile folders. The up button and the back button both run
 * BackCommand, which moves up a folder instead of closing the screen. The up icon is a cross at
 * the root folder and an arrow inside subfolders, and it is refreshed whenever IsRootFolder
 * changes.
 */
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using System.ComponentModel;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using MvvmCross.DroidX.RecyclerView;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using System;

namespace Droid.Views
{
    [Activity]    
    public class DatabaseProfilesView : RecyclerBaseActivity<DatabaseProfilesViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.databaseProfileLayout;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Sets the icon for the folder shown at start.
            SetActionBarBackIcon();
            
            var profilesRecycler = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (profilesRecycler != null)
            {
                profilesRecycler.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                profilesRecycler.ItemTemplateSelector = new GeneralRecyclerTemplateSelector { ShowBeginAndEndSeparators = false };
                // Dividers use colorPrimaryDark and are also drawn after the last item.
                profilesRecycler.AddItemDecoration(new SolidColorDividerItemDecoration(this, 72, DividerLastItemMode.Show, Resource.Color.colorPrimaryDark));
            }

            // Keeps the up icon in step with IsRootFolder.
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up button is routed to OnBackPressed so that it behaves like the back button.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // Execute back command for navigating in profiles directory.
            // If directory is root directory, the back command will report that the back action was not handled.

            ViewModel?.BackCommand?.Execute();

            // Do not trigger base method is important to not do what back button usually does.
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Compared as a string, so it must match the view model's property name exactly.
            if (args.PropertyName == "IsRootFolder")
            {
                SetActionBarBackIcon();
            }
        }

        private void SetActionBarBackIcon()
        {
            if (SupportActionBar != null)
            {
                // Change back icon according to is root folder.

                SupportActionBar.SetHomeAsUpIndicator(ViewModel.IsRootFolder ? Resource.Drawable.cross_white : Resource.Drawable.ic_arrow_back_white_24dp);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }
    }
}
