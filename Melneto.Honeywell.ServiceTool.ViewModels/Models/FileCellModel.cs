/*
 * Cell model for a file row with a title and a modification time.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class FileCellModel : BaseCellModel
    {
        private DateTime _modifiedDate;
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind counts
                // as equal and raises no change.
                if (DateTime.Equals(_modifiedDate, value))
                    return;

                _modifiedDate = value;
                RaisePropertyChanged(nameof(ModifiedDate));
            }
        }

        public FileCellModel(string title, DateTime modifiedDate) : base(title)
        {
            ModifiedDate = modifiedDate;
        }
    }
}
