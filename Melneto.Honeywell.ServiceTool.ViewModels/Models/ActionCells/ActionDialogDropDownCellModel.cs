/*
 * A cell model that keeps a DialogData and shows its header title key, localized through
 * GetDatabaseLocalizedText, as the title; a null DialogData leaves Title unset. OnClickCommand is
 * settable so the owner supplies the tap behavior, and it raises change notification only when a
 * different command is assigned.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DialogModels;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class ActionDialogDropDownCellModel : BaseActionCellModel
    {
        private IMvxAsyncCommand onClickCommand;
        public IMvxAsyncCommand OnClickCommand
        {
            get => onClickCommand;
            set
            {
                if (Equals(onClickCommand, value)) return;

                onClickCommand = value;
                RaisePropertyChanged(() => OnClickCommand);
            }
        }

        private DialogData _dialogData;
        public ActionDialogDropDownCellModel(DialogData dialogData) : base()
        {
            _dialogData = dialogData;
            if (_dialogData != null)
                Title = GetDatabaseLocalizedText(_dialogData.HeaderTitleLocalizedStringKey);
        }
    }
}
