/*
 * Cell model for a home screen button that maps a command string to a SelectBoilerType action at
 * construction.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class HomescreenButtonCellModel : BaseCellModel
    {
        private string _subTitle;
        private SelectBoilerType _action;
        public string Subtitle
        {
            get { return _subTitle; }
            set
            {
                if (String.Equals(_subTitle, value, StringComparison.Ordinal))
                    return;

                _subTitle = value;
                RaisePropertyChanged(nameof(Subtitle));
            }
        }
        public SelectBoilerType Action
        {
            get { return _action; }
            set
            {
                if (_action == value)
                    return;

                _action = value;
                RaisePropertyChanged(nameof(Action));
            }
        }


        public HomescreenButtonCellModel(string title, string subTitle, string action) : base(title)
        {
            Subtitle = subTitle;
            // Trim and ToUpperInvariant make matching ignore surrounding spaces and case; for
            // example, " cmd_maintenance " becomes Maintenance. Any unmatched text gives Unknown,
            // and a null action throws at Trim.
            switch (action.Trim().ToUpperInvariant())
            {
                case "CMD_COMMISSIONING":
                    Action = SelectBoilerType.Commissioning;
                    break;
                case "CMD_MAINTENANCE":
                    Action = SelectBoilerType.Maintenance;
                    break;
                case "CMD_OPERATIONS":
                    Action = SelectBoilerType.InstalledBoilerOperation;
                    break;
                default:
                    Action = SelectBoilerType.Unknown;
                    break;
            }
        }
    }
}
