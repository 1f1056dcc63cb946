/*
 * Shows a list of end device versions. The base recycler activity inflates the layout, then the
 * list gets a linear layout manager and GeneralRecyclerTemplateSelector for its item layouts. The
 * up button is hidden and the back button is ignored, so this screen offers no built-in way back.
 */
using Droid.Views.Base;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using MvvmCross.Platforms.Android.Views;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Microsoft.Extensions.Logging;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.ViewModels;
using System;
using Droid.Services;
using AndroidX.Core.Content;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.Fragment.App;
using AndroidX.Core.App;

namespace Droid.Views
{
    [Activity]
    public class MBREndDeviceVersionsView : RecyclerBaseActivity<MBREndDeviceVersionsViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_end_device_versions;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar?.SetDisplayHomeAsUpEnabled(false);

            var recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.list);
            if (recyclerView != null)
            {
                // This is null-checked so a layout without the list still opens; the selector
                // picks a layout for each item.
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                recyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector();
            }
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // Returning without calling base keeps the activity open when back is pressed.
            return;
        }
    }
}
