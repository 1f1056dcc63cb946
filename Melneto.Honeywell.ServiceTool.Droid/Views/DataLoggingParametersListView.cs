/*
 * Activity that lists data logging parameters. It shows a done action only while the view model's
 * DoneEnabled is true. It keeps the options menu in a field and rebuilds it whenever DoneEnabled
 * changes, and the done action runs DoneCommand.
 */
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using System.ComponentModel;
using Droid.Controls;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Views
{
    [Activity]
    public class DataLoggingParametersListView : Base.BaseActivityView<DataLoggingParametersListViewModel>
    {
        private const int DoneMenuItemId = 4551;
        /// <summary>
        /// Holds the menu from OnPrepareOptionsMenu so that SetMenu can rebuild it when the view
        /// model changes.
        /// </summary>
        private IMenu menu;
        protected override int GetLayoutResource()
        {
            return Resource.Layout.dataLoggingParametersListLayout;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var Recycler = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (Recycler != null)
            {
                Recycler.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                Recycler.ItemTemplateSelector = new GeneralRecyclerTemplateSelector { ShowBeginAndEndSeparators = false };
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == DoneMenuItemId)
            {
                ViewModel.DoneCommand?.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Must be stored before SetMenu runs, because SetMenu uses this field.
            this.menu = menu;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            SetMenu();
            return true;
        }
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DoneEnabled changes rebuild the menu; other properties are ignored.
            if (e.PropertyName == nameof(ViewModel.DoneEnabled))
            {
                SetMenu();
            }
        }

        private void SetMenu()
        {
            // Clearing first leaves the menu holding at most the done item, which is why
            // GetItem(0) is that item.
            menu.Clear();
            if (ViewModel.DoneEnabled)
            {
                menu.Add(0, DoneMenuItemId, 0, ViewModel.GetLocalizedString("Done"));
                menu.GetItem(0).SetShowAsAction(ShowAsAction.Always);
            }
        }

    }
}
