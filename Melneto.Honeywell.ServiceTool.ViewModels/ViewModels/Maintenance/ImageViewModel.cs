/*
 * Wraps one media item for display in the comment view. The constructor copies name, bytes and
 * thumbnail name from the given MediaFile, while ImagePath stays null until set.
 * DeleteImageCommand calls the owner's handler with this instance as sender, letting the owner
 * find and remove it.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;


namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class ImageViewModel :
        ViewModelBase
    {
        private MvxCommand _deleteImageCommand;
        private byte[] _image;
        private string _name;
        private string _thumbnailName;
        private string _path;

        public ImageViewModel(MediaFile image, EventHandler deleteImage = null)
        {
            _name = image.Name;
            _image = image.Data;
            _thumbnailName = image.ThumbnailName;
            DeleteImageEvent = deleteImage;
        }
        
        public IMvxCommand DeleteImageCommand =>
            _deleteImageCommand ?? (_deleteImageCommand = new MvxCommand(() =>
            {
                // With no handler passed to the constructor, the command does nothing.
                DeleteImageEvent?.Invoke(this, new EventArgs());
            }));

        public EventHandler DeleteImageEvent { get; }
        
        public string ImagePath
        {
            get => _path;
            set
            {
                if (string.Equals(_path, value, StringComparison.Ordinal))
                {
                    return;
                }

                _path = value;
                RaisePropertyChanged(() => ImagePath);
            }
        }

        public byte[] Image
        {
            get => _image;
            set
            {
                // Equals on arrays compares references, so a new array with identical content
                // still replaces the value and raises change notification.
                if (Equals(_image, value))
                {
                    return;
                }

                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }
        public string Name => _name;
        public string ThumbnailName => _thumbnailName;
    }
}
