/*
 * Edits one text comment and its attached photos and videos for a document log or action log.
 * Prepare stores the ids, and Initialize then loads the stored comment or builds a new one,
 * filling Images with each photo's thumbnail bytes read from the blob store. A taken or chosen
 * item is written to the blob store as the full file plus a 128x128 thumbnail, then added to the
 * front of Images. Deleting an item pushes it onto an undo stack and raises AddedDeletedItem, and
 * UndoDeletedImage pops it back. DoneCommand rebuilds the comment's Photos from Images, stores the
 * comment and publishes two NavigationBackMessages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class CommentAndPhotoViewModel : DomainViewModelBase,
        IMvxViewModel<CommentAndPhotoViewModel.Parameter>

    {
        private Comment _commentModel;
        private readonly IBlobStoreService _blobStoreService;
        /// <summary>
        /// Undo stack of removed images, newest on top; it is never cleared, so every deletion
        /// since Initialize can be undone in reverse order.
        /// </summary>
        private Stack<ImageViewModel> _deletedImages;
        private MvxAsyncCommand _discardCommand;
        private MvxAsyncCommand _doneCommand;
        private MvxAsyncCommand _choosePhotoCommand;
        private MvxAsyncCommand _chooseVideoCommand;
        private ObservableCollection<ImageViewModel> _photos;
        private readonly IMvxMessenger _messenger;
        private readonly IPhotoResizeService _photoResizeService;
        private readonly IFileSystemService _fileSystemService;
        private readonly IPictureChooserService _pictureChooserService;
        private MvxAsyncCommand _takePhotoCommand;
        private int _commentId;
        private MvxCommand _undoDeletedImage;
        private int _documentLogId;
        private int _actionLogId;
        private EventHandler<DeletedImageArgs> addedDeletedItem;

        public CommentAndPhotoViewModel(IServiceToolDomainStorage domainStorage,
            IBlobStoreService blobStoreService,
            IPhotoResizeService photoResizeService,
            IMvxMessenger messenger,
            IFileSystemService fileSystemService,
            IPictureChooserService pictureChooserService)
            : base(domainStorage)
        {
            Title = GetLocalizedString("CommentAndPhoto");
            _blobStoreService = blobStoreService;
            _photoResizeService = photoResizeService;
            _messenger = messenger;
            _fileSystemService = fileSystemService;
            _pictureChooserService = pictureChooserService;
            Images = new ObservableCollection<ImageViewModel>();
            _deletedImages = new Stack<ImageViewModel>();
        }

        #region Public Properties

        /// <summary>
        /// Raised with the image now on top of the undo stack, after each delete and after an undo
        /// that leaves more items; a change of handler also raises change notification for
        /// UndoDeletedImage.
        /// </summary>
        public EventHandler<DeletedImageArgs> AddedDeletedItem
        {
            get => addedDeletedItem;
            set
            {
                if (Equals(addedDeletedItem, value))
                {
                    return;
                }

                addedDeletedItem = value;
                RaisePropertyChanged(() => UndoDeletedImage);
                RaisePropertyChanged(() => AddedDeletedItem);
            }
        }

        
        public Comment CommentModel => _commentModel;

        public string Comment
        {
            get => _commentModel.Text;
            set
            {
                if (string.Equals(Comment, value, StringComparison.Ordinal))
                    return;

                _commentModel.Text = value;
                RaisePropertyChanged(() => Comment);
                RaisePropertyChanged(() => Comment);
            }
        }

        private string _placeholder = "Type your comment here...";

        public string Placeholder
        {
            get => _placeholder;
            set
            {
                if(string.Equals(_placeholder, value, StringComparison.Ordinal))
                    return;

                SetProperty(ref _placeholder, value);
            }
        }

        /// <summary>
        /// Asks for confirmation first; Discard runs and the view closes only if the user picks the
        /// discard button, otherwise nothing changes.
        /// </summary>
        public IMvxAsyncCommand DiscardCommand => _discardCommand ?? (_discardCommand = new MvxAsyncCommand(async () =>
        {
            if (await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().ConfirmAsync(GetLocalizedString("DiscardComment"),
                GetLocalizedString("DiscardCommentBtnDiscard"), GetLocalizedString("DiscardCommentBtnCancel")))
            {
                Discard();
                await _navigationService.Close(this);
            }
        }));

        public IMvxAsyncCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxAsyncCommand(async () =>
        {
            // IsNullOrEmpty lets whitespace-only text count as content, so "  " with no images is
            // still saved; only empty text together with no images is refused, and the view stays
            // open.
            if (string.IsNullOrEmpty(Comment) && !Images.Any())
            {
                await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().MessageAsync(GetLocalizedString("CannotSaveEmpty"));
                return;
            }

            SaveCommentAndPhotos();
            await _navigationService.Close(this);
        }));
        
        public IMvxAsyncCommand ChoosePhotoCommand => _choosePhotoCommand ?? (_choosePhotoCommand = new MvxAsyncCommand(ChoosePhoto));

        public IMvxAsyncCommand ChooseVideoCommand => _chooseVideoCommand ?? (_chooseVideoCommand = new MvxAsyncCommand(ChooseVideo));

        public ObservableCollection<ImageViewModel> Images
        {
            get => _photos;
            set
            {
                if (Equals(Images, value))
                {
                    return;
                }

                _photos = value;
                RaisePropertyChanged(() => UndoDeletedImage);
                RaisePropertyChanged(() => Images);
            }
        }

        public IMvxAsyncCommand TakePhotoCommand => _takePhotoCommand ?? (_takePhotoCommand = new MvxAsyncCommand(TakePhoto));
        
        /// <summary>
        /// Restores the most recent deletion at index 0, not at its former position; if more
        /// deletions remain, the next one is announced so the view can offer undo again.
        /// </summary>
        public IMvxCommand UndoDeletedImage =>
            _undoDeletedImage ?? (_undoDeletedImage = new MvxCommand(() =>
                {
                    if (_deletedImages.Any())
                    {
                        var restoredImage = _deletedImages.Pop();
                        Images.Insert(0, restoredImage);
                    }

                    if (_deletedImages.Any())
                        AddedDeletedItem?.Invoke(this, new DeletedImageArgs(_deletedImages.Peek()));
                }));
        
        public string UndoLocalizedString => GetLocalizedString("Undo");

        #endregion

        public override void Prepare()
        {
            base.Prepare();
            // -1 marks an id as not supplied, matching the Parameter defaults; Prepare(Parameter)
            // overwrites these with the caller's values.
            _commentId = -1;
            _documentLogId = -1;
            _actionLogId = -1;
        }

        public void Prepare(Parameter param)
        {
            _commentId = param.CommentId;
            _documentLogId = param.DocumentLogId;
            _actionLogId = param.ActionLogId;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Only the exact value -1 for both ids is rejected; ids of 0 pass this check but are
            // not copied onto a new comment below.
            if (_documentLogId == -1 && _actionLogId == -1)
            {
                throw new ArgumentNullException(nameof(_documentLogId) + " and " + nameof(_actionLogId));
            }

            // A missing comment id (-1), or a lookup that returns null, both fall through to
            // creating a new comment.
            if (_commentId > 0)
            {
                _commentModel = DomainStorage.ServiceReports.GetComment(_commentId);
            }

            if (_commentModel == null)
            {
                // Example: Parameter { ActionLogId = 7 } gives a new comment with ActionLogId 7
                // and no DocumentLogId, because only positive ids are assigned.
                _commentModel = new Comment()
                {
                    Photos = new List<Photo>()
                };
                if (_actionLogId > 0)
                {
                    _commentModel.ActionLogId = _actionLogId;
                }

                if (_documentLogId > 0)
                {
                    _commentModel.DocumentLogId = _documentLogId;
                }
            }

            Comment = _commentModel.Text;

            if (_commentModel.Photos != null && _commentModel.Photos.Any())
            {
                foreach (var image in _commentModel.Photos)
                {
                    // Only thumbnails are loaded, so Data on these items holds the small image,
                    // matching what HandleSelectedPhoto leaves on newly added items.
                    var bytes = await _blobStoreService.ReadAllBytes(BlobStorageMode.UsersFiles, image.ThumbnailName);
                    Images.Add(new ImageViewModel(new MediaImageFile()
                    {
                        Name = image.Name,
                        Data = bytes
                    },new EventHandler(DeleteImage)));
                }
            }
        }

        private void DeleteImage(object sender, EventArgs e)
        {
            // The sender is the ImageViewModel whose DeleteImageCommand ran; the Contains check
            // ignores senders that are no longer in Images, such as a second delete of the same
            // item.
            var image = sender as ImageViewModel;
            if (Images.Any() && Images.Contains(sender))
            {
                Images.Remove(image);
                _deletedImages.Push(image);
                if (_deletedImages.Any())
                    AddedDeletedItem?.Invoke(this, new DeletedImageArgs(_deletedImages.Peek()));
            }
        }

        private void Discard()
        {
        }

        private async Task ChoosePhoto()
        {
            // Without the storage permission the command does nothing; a cancelled pick gives
            // null, which ProcessTakenOrChoosenPhoto ignores.
            if (await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetReadExternalStorage())
            {
                var chosenPhoto = await _pictureChooserService.ChoosePictureFromLibrary();
                await ProcessTakenOrChoosenPhoto(chosenPhoto);
            }
        }
        private async Task ChooseVideo()
        {
            if (await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetReadExternalStorage())
            {
                var chosenVideo = await _pictureChooserService.ChooseVideoFromLibrary();
                await ProcessTakenOrChoosenPhoto(chosenVideo);
            }
        }

        /// <summary>
        /// Chooses the video or photo path by runtime type; both store files in the blob store and
        /// return the item with Data replaced by thumbnail bytes, and the item is inserted at the
        /// front so the newest comes first.
        /// </summary>
        private async Task ProcessTakenOrChoosenPhoto(MediaFile chosenPhoto)
        {
            if (chosenPhoto == null)
            {
                return;
            }

            if (chosenPhoto is MediaVideoFile)
            {
                chosenPhoto = await HandleSelectedVideo(chosenPhoto);
            }
            else
            {
                chosenPhoto = await HandleSelectedPhoto(chosenPhoto);
            }
            
            Images.Insert(0, new ImageViewModel(chosenPhoto, new EventHandler(DeleteImage)));
        }

        private async Task<MediaFile> HandleSelectedPhoto(MediaFile chosenPhoto)
        {
            // The full-size bytes are written under Name before Data is overwritten with the
            // thumbnail; swapping these steps would store the thumbnail as the original.
            await _blobStoreService.WriteAllBytes(BlobStorageMode.UsersFiles, chosenPhoto.Name, chosenPhoto.Data);
            // The arguments 128, 128 and 80 are passed to the resize service; the result becomes
            // both the stored thumbnail and the bytes shown in the list.
            chosenPhoto.Data = _photoResizeService.ResizeImage(chosenPhoto.Data, 128, 128, 80);
            await _blobStoreService.WriteAllBytes(BlobStorageMode.UsersFiles, chosenPhoto.ThumbnailName, chosenPhoto.Data);
            return chosenPhoto;
        }

        private async Task<MediaFile> HandleSelectedVideo(MediaFile chosenPhoto)
        {
            var video = (MediaVideoFile)chosenPhoto;
            // With URI access the video is read through a stream opened from OriginalUriString;
            // otherwise it is read from OriginalPath on the file system.
            if (_pictureChooserService.UseUriAccess())
            {
                chosenPhoto.Data = _photoResizeService.GenerateVideoThumbnailFromUri(video.OriginalUriString, 128, 128, 80);
                await _blobStoreService.WriteAllBytes(BlobStorageMode.UsersFiles, chosenPhoto.ThumbnailName, chosenPhoto.Data);

                using (var stream = _fileSystemService.OpenReadStreamFromUri(video.OriginalUriString))
                {
                    var bytes = await _fileSystemService.ReadAllBytes(stream);
                    await _blobStoreService.WriteAllBytes(BlobStorageMode.UsersFiles, video.Name, bytes);
                }
            }
            else
            {
                chosenPhoto.Data = _photoResizeService.GenerateVideoThumbnail(video.OriginalPath, 128, 128, 80);
                await _blobStoreService.WriteAllBytes(BlobStorageMode.UsersFiles, chosenPhoto.ThumbnailName, chosenPhoto.Data);

                video.OriginalPath = video.OriginalPath.Replace("file://", "");
                var videoFile = await _fileSystemService.ReadAllBytes(video.OriginalPath);
                await _blobStoreService.WriteAllBytes(BlobStorageMode.UsersFiles, video.Name, videoFile);
            }

            return chosenPhoto;
        }

        private void SaveCommentAndPhotos()
        {
            // When nothing was ever shown or deleted, the comment's existing Photos list is left
            // as is; otherwise it is rebuilt from Images in their current order, so deleted items
            // drop out.
            if (Images.Any() || _deletedImages.Any())
            {
                _commentModel.Photos.Clear();
                foreach (var image in Images)
                {
                    _commentModel.Photos.Add(new Photo()
                    {
                        Path = image.ImagePath,
                        Name = image.Name
                    });
                }
            }

            // The comment is stored before the messages go out, so receivers get the saved model;
            // the second message passes the current Images collection itself.
            DomainStorage.ServiceReports.InsertOrUpdateComment(_commentModel);
            var message = new NavigationBackMessage<Comment>(this, _commentModel);
            _messenger.Publish(message);

            var imagesMessage = new NavigationBackMessage<IEnumerable<ImageViewModel>>(this, Images);
            _messenger.Publish(imagesMessage);
        }

        private async Task TakePhoto()
        {
            if (await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetCamera())
            {
                // The chooser is resolved from the IoC container here instead of using the
                // injected _pictureChooserService field.
                var media = await Mvx.IoCProvider.Resolve<IPictureChooserService>().TakePicture();
                await ProcessTakenOrChoosenPhoto(media);
            }
        }

        /// <summary>
        /// Navigation argument; each id defaults to -1, the value Initialize treats as not
        /// supplied.
        /// </summary>
        public class Parameter
        {
            public int CommentId { get; set; } = -1;
            public int DocumentLogId { get; set; } = -1;
            public int ActionLogId { get; set; } = -1;
        }
    }

    /// <summary>
    /// Carries the image now on top of the undo stack.
    /// </summary>
    public class DeletedImageArgs : EventArgs
    {
        public DeletedImageArgs(ImageViewModel image)
        {
            Image = image;
        }

        public ImageViewModel Image { get; }
    }
}
