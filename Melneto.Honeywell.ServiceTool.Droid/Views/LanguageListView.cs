/*
 * Activity whose only own code picks the language_list_view layout; the rest comes from the base
 * view class.
 */
using Android.App;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Droid.Views.Base;

namespace Droid.Views
{
    using Android.OS;
    using MvvmCross.DroidX.RecyclerView;
    using Droid.Controls;
    using Droid.Helpers;

    [Activity]

    public class LanguageListView : BaseActivityView<LanguageListViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.language_list_view;
        }
    }
}
