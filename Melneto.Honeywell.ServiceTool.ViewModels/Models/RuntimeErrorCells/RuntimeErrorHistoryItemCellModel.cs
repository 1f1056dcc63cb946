/*
 * A list cell for a past runtime error that holds the error info and the HistoryErrorRecipePair it
 * is paired with. RefreshWithError replaces the error in place and rebuilds Title as the displayed
 * code, a space, and the name, while Recipe is fixed at construction. Unlike the active-error
 * cell, it offers no commands and no manual link.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells
{
    public class RuntimeErrorHistoryItemCellModel : BaseActionCellModel
    {
        private RuntimeErrorInfo errorData;
        public RuntimeErrorInfo ErrorData
        {
            get => errorData;
            set
            {
                if (Equals(errorData, value)) return;

                errorData = value;
                RaisePropertyChanged(() => ErrorData);
            }
        }
        public HistoryErrorRecipePair Recipe { get; }

        public RuntimeErrorHistoryItemCellModel(RuntimeErrorInfo runtimeErrorInfo, HistoryErrorRecipePair recipe) : base()
        {
            Recipe = recipe;
            RefreshWithError(runtimeErrorInfo);
        }

        public void RefreshWithError(RuntimeErrorInfo runtimeErrorInfo)
        {
            ErrorData = runtimeErrorInfo;
            Title = runtimeErrorInfo.DisplayedCode + " " + runtimeErrorInfo.Name;
        }
    }
}
