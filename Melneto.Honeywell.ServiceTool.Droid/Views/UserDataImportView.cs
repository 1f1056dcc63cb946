/*
 * Opens the user data import screen, a folder browser shown in a recycler list. The action bar
 * button shows close at the root folder and an up arrow inside a subfolder, and it is updated
 * whenever IsRootFolder changes. Both that button and the system back action run the view model's
 * BackCommand, which decides whether to go up a folder or leave.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.DroidX.RecyclerView;
using AndroidX.RecyclerView.Widget;
using System.ComponentModel;
using Android.Views;

namespace Droid.Views
{
    [Activity]
    public class UserDataImportView : RecyclerBaseActivity<UserDataImportViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.view_user_data_import;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Sets the first icon from the view model's state, because the change handler only
            // reacts to changes that happen later.
            SetActionBarBackIcon();

            var recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (recyclerView != null)
            {
                // Uses the linear manager with predictive item animations turned off, along with a
                // general template selector and a white divider that is also drawn after the last
                // item.
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                recyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector { ShowBeginAndEndSeparators = false };
                recyclerView.AddItemDecoration(new SolidColorDividerItemDecoration(this, 72, DividerLastItemMode.Show, Resource.Color.white, 1));
            }

            // The icon is refreshed only for changes to IsRootFolder; every other property change
            // is ignored.
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        [System.Obsolete]
        public override void OnBackPressed()
        {
            ViewModel?.BackCommand?.Execute();
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "IsRootFolder")
            {
                SetActionBarBackIcon();
            }
        }

        private void SetActionBarBackIcon()
        {
            if (SupportActionBar != null)
            {
                // For example, IsRootFolder true shows the close icon, and false shows the
                // directory-up icon.
                SupportActionBar.SetHomeAsUpIndicator(ViewModel.IsRootFolder ? Resource.Drawable.close : Resource.Drawable.directory_up);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }
    }
}
