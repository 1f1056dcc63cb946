/*
 * Holds the path, timestamp and size of a saved data-logging CSV for display. Each setter raises
 * PropertyChanged only when the value really changes, so bound views refresh only on real updates.
 */
using System;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public class LogFileInfo : INotifyPropertyChanged
    {
        private string _path;

        private DateTime _dataCreated;

        private long _size;

        public string Path
        {
            get
            {
                return this._path;
            }
            set
            {
                // Ordinal comparison, so paths differing only in letter case count as a change and
                // notify.
                if (string.Equals(this._path, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._path = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Path)));
            }
        }

        public DateTime DataCreated
        {
            get
            {
                return this._dataCreated;
            }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind, UTC
                // versus local, counts as unchanged and raises no event.
                if (this._dataCreated.Equals(value))
                {
                    return;
                }
                this._dataCreated = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DataCreated)));
            }
        }

        public long Size
        {
            get
            {
                return this._size;
            }
            set
            {
                // Sizes come from the file system in bytes; an unchanged size raises no event.
                if (this._size == value)
                {
                    return;
                }
                this._size = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Size)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
