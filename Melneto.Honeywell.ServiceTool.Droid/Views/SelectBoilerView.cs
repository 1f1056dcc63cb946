/*
 * Boiler selection activity on the shared list layout. After the base setup, it makes the window
 * resize for the soft keyboard and passes this activity to
 * AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Droid.Workarounds;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity]
    public class SelectBoilerView : RecyclerBaseActivity<SelectBoilerViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Window.SetSoftInputMode(SoftInput.AdjustResize);
            AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this);
        }
    }
}
