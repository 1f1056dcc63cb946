/*
 * Exposes an already built AlertDialog and its title view through IUpdateDialog, so callers can
 * change the title and dismiss the dialog without Android types. Title reads and writes the
 * RobotoTextView text directly.
 */
using AndroidX.AppCompat.App;
using Droid.Controls;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Droid.Services
{
    public class UpdateDialog : IUpdateDialog
    {
        private readonly RobotoTextView _titleTextView;
        private readonly AlertDialog _dialog;

        public string Title
        {
            get
            {
                return _titleTextView.Text;
            }

            set
            {
                _titleTextView.Text = value;
            }
        }

        public UpdateDialog(AlertDialog dialog, RobotoTextView titleTextView)
        {
            _titleTextView = titleTextView;
            _dialog = dialog;
        }

        /// <summary>
        /// Dismisses the dialog handed to the constructor, which must not be null.
        /// </summary>
        public void Close()
        {
            _dialog.Dismiss();
        }
    }
}
