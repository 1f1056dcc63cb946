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
                LogFileInfo logFileInfo = this;
                if (string.Equals(this._path, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._path = value;
                logFileInfo.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Path)));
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
                LogFileInfo logFileInfo = this;
                if (this._dataCreated.Equals(value))
                {
                    return;
                }
                this._dataCreated = value;
                logFileInfo.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DataCreated)));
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
                LogFileInfo logFileInfo = this;
                if (this._size == value)
                {
                    return;
                }
                this._size = value;
                logFileInfo.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Size)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
