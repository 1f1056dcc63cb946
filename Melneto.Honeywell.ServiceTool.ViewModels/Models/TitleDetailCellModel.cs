/*
 * Pairs a title, given to the base, with detail text that can be changed after creation.
 * DetailText raises a change notification only when the new text differs by ordinal comparison,
 * and the constructor sets it through that same setter.
 */
using JetBrains.Annotations;
using System;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class TitleDetailCellModel : BaseCellModel, INotifyPropertyChanged
    {
        private string _detailText;

        public TitleDetailCellModel([NotNull] string title, [NotNull] string detail)
            : base(title)
        {
            DetailText = detail;
        }

        public string DetailText
        {
            get { return _detailText; }
            set
            {
                if (string.Equals(_detailText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _detailText = value;
                RaisePropertyChanged(() => DetailText);
            }
        }
    }
}
