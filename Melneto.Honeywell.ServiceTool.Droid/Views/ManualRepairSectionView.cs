/*
 * Shows a repair manual section on its own toolbar and keeps the home icon in step with how far
 * the user has gone. A change of the view model's CurrentSectionViewModel triggers a check of
 * SectionViewModelQueue: a back arrow when more than one section is queued, a close icon
 * otherwise. Both the home button and the system back button call the view model's Back, so it
 * decides whether to step back or close.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Java.IO;
using MvvmCross.Platforms.Android.Views;

namespace Droid.Views
{
    [Activity]
    public class ManualRepairSectionView : BaseActivityView<ManualRepairSectionViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.manual_repair_section_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout supplies its own toolbar, which becomes the action bar; the navigation
            // icon set first is then replaced by the close icon.
            Toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            if (Toolbar != null)
            {
                Toolbar.SetNavigationIcon(Resource.Drawable.ic_menu_white_24dp);
                SetSupportActionBar(Toolbar);
                SetHomeAsClose();

                // An empty title from the view model leaves the toolbar's existing title in place.
                if (!string.IsNullOrEmpty(ViewModel.Title))
                {
                    SupportActionBar.Title = ViewModel.Title;
                }
            }

            ViewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.CurrentSectionViewModel))
            {
                var viewModel = ViewModel;
                if (viewModel == null)
                    return;
                
                // A queue of 2 sections shows the back arrow; 1 section, an empty queue or a null
                // queue shows close.
                if (viewModel.SectionViewModelQueue != null && viewModel.SectionViewModelQueue.Count > 1)
                {
                    SetHomeAsBack();
                }
                else
                {
                    SetHomeAsClose();
                }
            }
        }

        private void SetHomeAsClose()
        {
            SupportActionBar.SetHomeAsUpIndicator(global::Droid.Resource.Drawable.ic_close_white_24dp);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }
        
        private void SetHomeAsBack()
        {
            SupportActionBar.SetHomeAsUpIndicator(global::Droid.Resource.Drawable.back_arrow_icon);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewModel?.Back();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        
        [Obsolete]
        public override void OnBackPressed()
        {
            ViewModel?.Back();
        }
    }
}
