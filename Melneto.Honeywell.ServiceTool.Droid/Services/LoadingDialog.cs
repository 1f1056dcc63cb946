/*
 * Wraps an Android ProgressDialog as an IDialog; Close dismisses it and does nothing while no
 * dialog has been assigned.
 */
using Android.App;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Droid.Services
{
    public class LoadingDialog : IDialog
    {
        public ProgressDialog ProgressDialog { get; internal set; }

        public void Close()
        {
            ProgressDialog?.Dismiss();
        }
    }
}
