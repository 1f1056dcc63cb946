/*
 * Extends the active-error cell with a localized description. SetRuntimeError first runs SetError
 * for the code, name, title and manual, then resolves errorData.Description through
 * GetDatabaseLocalizedText. The constructor calls it after the base constructor has already run
 * SetError, so the base fields are assigned twice with the same values, and the unchanged setters
 * skip notification the second time.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells
{
    public class RuntimeErrorDetailItemCellModel : RuntimeErrorActualItemCellModel
    {
        private string errorDescription;

        public string ErrorDescription
        {
            get => errorDescription;
            set
            {
                if (string.Equals(errorDescription, value, System.StringComparison.Ordinal)) return;

                errorDescription = value;
                RaisePropertyChanged(() => ErrorDescription);
            }
        }

        public RuntimeErrorDetailItemCellModel(RuntimeErrorInfo errorData) : base(errorData)
        {
            SetRuntimeError(errorData);
        }

        /// <summary>
        /// Set error code and name and description and manual link 
        /// </summary>
        /// <param name="errorData"></param>
        public void SetRuntimeError(RuntimeErrorInfo errorData)
        {
            SetError(errorData);
            ErrorDescription = GetDatabaseLocalizedText(errorData.Description);
        }
    }
}
