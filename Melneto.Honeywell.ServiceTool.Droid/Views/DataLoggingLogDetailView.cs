/*
 * Activity that shows a single data logging log, defined entirely by its bound layout.
 */
using Android.App;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Droid.Views
{
    [Activity]
    public class DataLoggingLogDetailView : Base.BaseActivityView<DataLoggingLogDetailViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.dataLoggingLogViewLayout;
        }
    }
}
