/*
 * Cell model with a title passed to the base and a subtitle that can change after creation.
 * Subtitle notifies bound views only when the new text differs by ordinal comparison; null is
 * accepted and compared like any other value.
 */
using JetBrains.Annotations;
using System;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class SubtitleModel : BaseCellModel, INotifyPropertyChanged
    {
        private string _subtitle;

        public SubtitleModel([NotNull] string title, string subtitle)
            : base(title)
        {
            Subtitle = subtitle;
        }

        public string Subtitle
        {
            get { return this._subtitle; }
            set
            {
                if (string.Equals(this._subtitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._subtitle = value;
                this.RaisePropertyChanged(() => this.Subtitle);
            }
        }
    }
}
