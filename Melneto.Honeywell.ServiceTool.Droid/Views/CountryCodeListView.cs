/*
 * Activity that lists country codes in an MvxListView. It replaces the list's adapter with a
 * CountryCodeListAdapter built on this activity's binding context.
 */
using Android.App;
using Android.OS;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Droid.Helpers;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Droid.Views
{
    [Activity]
    public class CountryCodeListView : Base.BaseActivityView<CountryCodeListViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.countrycodeListLayout;
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var listview = FindViewById<MvxListView>(Resource.Id.listview);
            // The adapter uses the application context. The cast throws if BindingContext is not
            // an IMvxAndroidBindingContext.
            listview.Adapter = new CountryCodeListAdapter(Android.App.Application.Context, (IMvxAndroidBindingContext)BindingContext);
        }
    }
}
