/*
 * Adds a progress bar to the update dialog and exposes it as a nullable Progress, where null
 * stands for an indeterminate bar.
 */
using AndroidX.AppCompat.App;
using Droid.Controls;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Droid.Services
{
    public class UpdateLoadingDialog : UpdateDialog, IUpdateLoadingDialog
    {
        private readonly Android.Widget.ProgressBar _progressBar;

        /// <summary>
        /// Reading gives null while the bar is indeterminate, otherwise its current Progress.
        /// </summary>
        public int? Progress
        {
            get
            {
                if (!_progressBar.Indeterminate)
                    return _progressBar.Progress;
                return null;
            }
            // Setting null turns on indeterminate mode and leaves the stored Progress untouched;
            // setting 40 turns indeterminate off and shows 40.
            set
            {
                if (value == null)
                {
                    _progressBar.Indeterminate = true;
                }
                else
                {
                    _progressBar.Indeterminate = false;
                    _progressBar.Progress     = value.Value;
                }
            }
        }

        public UpdateLoadingDialog(AlertDialog dialog, RobotoTextView titleTextView, Android.Widget.ProgressBar progressBar) : base(dialog, titleTextView)
        {
            _progressBar = progressBar;
        }
    }
}
