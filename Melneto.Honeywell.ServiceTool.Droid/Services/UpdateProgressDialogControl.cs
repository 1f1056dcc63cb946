/*
 * Extends the loading dialog with subtitle and message text views, so one dialog shows a title,
 * subtitle, message and progress. SubTitle and Text read and write their RobotoTextViews directly.
 */
using AndroidX.AppCompat.App;
using Droid.Controls;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Droid.Services
{
    public class UpdateProgressDialogControl : UpdateLoadingDialog, IUpdateTextLoadingDialog
    {
        private readonly RobotoTextView _subTitleTextView;
        private readonly RobotoTextView _textTextView;

        public string SubTitle
        {
            get => _subTitleTextView.Text;
            set => _subTitleTextView.Text = value;
        }

        public string Text
        {
            get => _textTextView.Text;
            set => _textTextView.Text = value;
        }

        /// <summary>
        /// The title view and progress bar go up the constructor chain: UpdateLoadingDialog keeps
        /// the bar, and UpdateDialog keeps the dialog and title.
        /// </summary>
        public UpdateProgressDialogControl(AlertDialog dialog, RobotoTextView titleTextView, RobotoTextView subTitleTextView, RobotoTextView textTextView, Android.Widget.ProgressBar progressBar) : base(dialog, titleTextView, progressBar)
        {
            _subTitleTextView = subTitleTextView;
            _textTextView     = textTextView;
        }
    }
}
