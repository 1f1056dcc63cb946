/*
 * Cell model for an error's detail view with a code, a short description and a longer explanation.
 * Each property raises PropertyChanged only when its ordinal value changes.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ErrorDetailCellModel : BaseCellModel
    {
        /// <summary>
        /// The fields start with fixed sample values, so an instance shows them until each property
        /// is assigned.
        /// </summary>
        private string _errCode = "E01";
        private string _errDesc = "Missing flame";
        private string _errText =
            "The lockout error is set when the flame is not flame detected after all ignition trials. This error condition is stopping the boiler and to get to the normal operation again, reset is required.";

        /// <summary>
        /// Only the title is set here; the three error properties keep their field initializers.
        /// </summary>
        public ErrorDetailCellModel(string title) : base(title)
        {
        }

        public string ErrorCode
        {
            get { return _errCode; }
            set
            {
                if (String.Equals(_errCode, value, StringComparison.Ordinal))
                    return;

                _errCode = value;
                RaisePropertyChanged(nameof(ErrorCode));
            }
        }

        public string ErrorDesc
        {
            get { return _errDesc; }
            set
            {
                if (String.Equals(_errDesc, value, StringComparison.Ordinal))
                    return;

                _errDesc = value;
                RaisePropertyChanged(nameof(ErrorDesc));
            }
        }
        public string ErrorText
        {
            get { return _errText; }
            set
            {
                if (String.Equals(_errText, value, StringComparison.Ordinal))
                    return;

                _errText = value;
                RaisePropertyChanged(nameof(ErrorText));
            }
        }
    }
}
