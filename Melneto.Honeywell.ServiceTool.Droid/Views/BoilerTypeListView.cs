/*
 * The activity of BoilerTypeListViewModel, built entirely by the generic RecyclerBaseActivity.
 */
using Android.App;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity]
    public class BoilerTypeListView : RecyclerBaseActivity<BoilerTypeListViewModel>
    {
    }
}
