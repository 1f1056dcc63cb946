/*
 * The activity of ComboxLoginViewModel with the login_view layout; NoHistory removes it from the
 * back stack once left.
 */
using Android.App;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    [Activity(NoHistory = true)]
    public class ComboxLoginView : BaseActivityView<ComboxLoginViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.login_view;
        }
    }
}
