/*
 * Cell model for one error entry with a code and a description. Both setters are private, so the
 * values are fixed after construction, and the base title is always empty.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ErrorCellModel : BaseCellModel
    {
        private string _errorCode;
        private string _errorDesc;

        public string ErrorCode
        {
            get { return _errorCode; }
            private set
            {
                if (string.Equals(_errorCode, value, StringComparison.Ordinal))
                    return;

                _errorCode = value;
                RaisePropertyChanged(nameof(ErrorCode));
            }
        }

        public string ErrorDesc
        {
            get { return _errorDesc; }
            private set
            {
                if (string.Equals(_errorDesc, value, StringComparison.Ordinal))
                    return;

                _errorDesc = value;
                RaisePropertyChanged(nameof(ErrorDesc));
            }
        }

        /// <summary>
        /// The same fixed text is shown for every instance; it is not derived from the error.
        /// </summary>
        public string TimeLeft { get; } = "24h ago";

        /// <summary>
        /// The parameterless constructor fills in a fixed code and description rather than leaving
        /// them null.
        /// </summary>
        public ErrorCellModel() : base("")
        {
            ErrorCode = "E01";
            ErrorDesc = "Ignition Lockout";
        }

        public ErrorCellModel(string errorCode, string errorDesc) : base("")
        {
            ErrorCode = errorCode;
            ErrorDesc = errorDesc;
        }
    }
}
