/*
 * Parameter load screen. After the base inflates the layout, it hides the up button, configures
 * the list and ignores the back button.
 */
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Microsoft.Extensions.Logging;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views;

namespace Droid.Views
{
    [Activity]
    public class MBRParameterSetupLoadView : BaseActivityView<MBRParameterSetupLoadViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.mbr_parameter_setup_load;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar?.SetDisplayHomeAsUpEnabled(false);

            // The list is configured only if the layout contains it. Items pick their layouts
            // through ActionRecyclerTemplateSelector and are separated by section dividers in the
            // section background colour.
            var recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.list);
            if (recyclerView != null)
            {
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(this));
                recyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                recyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(this, 0, Resource.Color.section_background, 1));
            }
        }

        /// <summary>
        /// This is an empty override without a base call, so pressing back neither finishes the
        /// activity nor navigates.
        /// </summary>
        [System.Obsolete]
        public override void OnBackPressed()
        {
        }
    }
}
