/*
 * Backs a single text action cell. It binds an Action and its ActionLog, shows a localized title
 * and sub text, keeps a three-way checkbox state, opens a manual PDF and shows comment photos. The
 * constructor finds or creates the ActionLog, derives State from its IsSuccess, reads the cell
 * settings from the action's JSON data and starts LoadImages in the background. Every State change
 * is written back into the log by SaveActionLog and persisted by the base class. Comment and photo
 * edits happen on CommentAndPhotoViewModel, and its NavigationBackMessage refreshes the
 * description and images of the matching cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class ActionTextCellModel : BaseDomainActionCellModel
    {
        /// <summary>
        /// Shape of the JSON in Action.Data. The constructor copies each property to the matching
        /// cell property, resolving the two text keys through the database localization first.
        /// </summary>
        private class TextData
        {
            public bool IsCheckBox { get; set; }
            public string LocalizedSubTextKey { get; set; }
            public string LocalizedTextKey { get; set; }
            public int? ManualId { get; set; }
        }

        private bool _isLoading;

        /// <summary>
        /// Guards LoadImages against overlapping runs. It is true while thumbnails are read and
        /// goes back to false once Images and the description are set.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                {
                    return;
                }

                lock (this)
                {
                    _isLoading = value;
                    RaisePropertyChanged(() => IsLoading);
                }
            }
        }

        private bool _isCheckbox;

        public bool IsCheckBox
        {
            get => _isCheckbox;
            set
            {
                if (_isCheckbox == value)
                {
                    return;
                }

                _isCheckbox = value;
                RaisePropertyChanged(() => IsCheckBox);
                RaisePropertyChanged(() => IsCheckBox);
            }
        }

        private CheckboxState _state;

        /// <summary>
        /// Three-way checkbox state kept in step with ActionLogModel.IsSuccess. Every real change
        /// is saved to the log at once: Checked is true, NotResolved is false and Uncheck is null.
        /// Because of the early return, assigning the current value saves nothing.
        /// </summary>
        public CheckboxState State
        {
            get => _state;
            private set
            {
                if (_state == value)
                {
                    return;
                }
                SetProperty(ref _state, value);
                // Runs after SetProperty so SaveActionLog maps the new value, not the old one.
                SaveActionLog();
                RaisePropertyChanged(() => CheckboxClickCommand);
            }
        }

        private int? _manualId;

        /// <summary>
        /// Id of the manual file opened by ShowManualCommand; while it is null that command does
        /// nothing.
        /// </summary>
        public int? ManualId
        {
            get => _manualId;
            set
            {
                if (_manualId == value)
                {
                    return;
                }
                _manualId = value;
                RaisePropertyChanged(() => ManualId);
                RaisePropertyChanged();
            }
        }

        private IMvxAsyncCommand _moreCommand;

        /// <summary>
        /// Shows a context menu with a status toggle, a comment entry and cancel. The toggle's
        /// label and effect depend on the state when the menu opens: from NotResolved it offers
        /// MarkAsResolved and goes to Checked, and from any other state it offers MarkAsNotResolved
        /// and goes to NotResolved. Any index other than 0 or 1 leaves the cell unchanged.
        /// </summary>
        public IMvxAsyncCommand MoreCommand
        {
            get
            {
                return _moreCommand ??= new MvxAsyncCommand(async () =>
                {
                    var isNotResolved = State == CheckboxState.NotResolved;

                    var selectedIndex = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().ContextMenuSelectChoiceAsync(
                        ObjectTag,
                    [
                        LocalizedStrings.GetString(isNotResolved ? "MarkAsResolved" : "MarkAsNotResolved"),
                        LocalizedStrings.GetString("AddComment")
                    ],
                        LocalizedStrings.GetString("Cancel")
                    );

                    switch (selectedIndex)
                    {
                        case 0: //resolve / not resolve
                            State = isNotResolved ? CheckboxState.Checked : CheckboxState.NotResolved;
                            break;
                        case 1: //Add comment / photo
                            // CommentId falls back to -1 when the log has no comment yet. Updates
                            // coming back from that page are handled in OnMessageReceived.
                            var parameter = new CommentAndPhotoViewModel.Parameter
                            {
                                ActionLogId = ActionLogModel.Id,
                                CommentId = ActionLogModel.Comment?.Id ?? -1
                            };

                            await Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                                .Navigate<CommentAndPhotoViewModel, CommentAndPhotoViewModel.Parameter>(parameter);

                            break;
                    }
                });
            }
        }

        private IMvxCommand _checkboxClickCommand;

        /// <summary>
        /// A tap moves Uncheck to Checked and Checked back to Uncheck, and clears NotResolved to
        /// Uncheck. So a tap never sets NotResolved; among the commands only MoreCommand does. Any
        /// other enum value is left as it is.
        /// </summary>
        public IMvxCommand CheckboxClickCommand
        {
            get
            {
                return _checkboxClickCommand ??= new MvxCommand(() =>
                {
                    switch (State)
                    {
                        case CheckboxState.NotResolved:
                            State = CheckboxState.Uncheck;
                            break;
                        case CheckboxState.Uncheck:
                            State = CheckboxState.Checked;
                            break;
                        case CheckboxState.Checked:
                            State = CheckboxState.Uncheck;
                            break;
                        default:
                            return;
                    }
                });
            }
        }

        private IMvxAsyncCommand _showManualCommand;

        /// <summary>
        /// Opens the manual for ManualId. It looks up the manual file entry, resolves its localized
        /// path with index 0 and reads the bytes from the ManualFiles blob store while a loading
        /// dialog is shown.
        /// </summary>
        public IMvxAsyncCommand ShowManualCommand
        {
            get
            {
                return _showManualCommand ??= new MvxAsyncCommand(async () =>
                {
                    if (ManualId.HasValue)
                    {
                        var userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
                        var storage = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>();
                        var manual = storage.ManualsFiles.GetManualFile(ManualId.Value);
                        var dialog = await userInteractionProvider.LoadingDialogAsync();
                        try
                        {
                        var location =
                            Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>()
                                .GetLocalizedString(manual.PathLocalizedKey, DependentObjectTypes.ManualFile, 0);
                            var blobStoreService = Mvx.IoCProvider.Resolve<IBlobStoreService>();
                            var data = await blobStoreService.ReadAllBytes(BlobStorageMode.ManualFiles, location);
                        // Closing and nulling the dialog before ShowPDF stops the finally block
                        // from closing it a second time. The finally closes it only when resolving
                        // the path or reading the bytes threw.
                        dialog.Close();
                        dialog = null;
                        await userInteractionProvider.ShowPDF(
                            data);
                        }
                        finally
                        {
                            dialog?.Close();
                        }
                    }
                });
            }
        }

        private string _subText;

        /// <summary>
        /// Compared ordinally, so only an exact text change notifies bindings.
        /// </summary>
        public string SubText
        {
            get => _subText;
            set
            {
                if (string.Equals(_subText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _subText = value;
                RaisePropertyChanged(() => SubText);
                RaisePropertyChanged(() => SubText);
            }
        }

        /// <summary>
        /// Built from GetHashCode and passed as the tag of the MoreCommand context menu.
        /// </summary>
        public string ObjectTag => GetHashCode().ToString();

        private string _commentsDescription;

        public string CommentsDescription
        {
            get { return _commentsDescription; }
            private set
            {
                if (string.Equals(_commentsDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                _commentsDescription = value;

                RaisePropertyChanged(() => CommentsDescription);
            }
        }

        private IList<ImageViewModel> _images;

        /// <summary>
        /// Thumbnails of the comment photos. The list is replaced whole rather than edited, and
        /// List instances compare by reference, so each new list raises PropertyChanged even when
        /// it holds the same items.
        /// </summary>
        public IList<ImageViewModel> Images
        {
            get => _images;
            private set
            {
                if (Equals(_images, value))
                {
                    return;
                }

                _images = value;

                RaisePropertyChanged(() => Images);
            }
        }

        private readonly IBlobStoreService _blobStoreService;
        /// <summary>
        /// Kept in a field because MvvmCross messenger subscriptions are held weakly by default and
        /// end once their token is collected.
        /// </summary>
        private readonly MvxSubscriptionToken _loadToken;
        private string _comment;

        /// <summary>
        /// Order matters here. PrepareData must set ActionLogModel before CheckboxInitialStatus
        /// reads IsSuccess, and Images starts as an empty list so bindings never see null. The base
        /// receives a null Action. If Action.Data fails to parse, DeserializeData returns null and
        /// the title, sub text, manual and images are all left unset.
        /// </summary>
        public ActionTextCellModel(Action actionModel, SectionLog sectionLogModel, IServiceToolDomainStorage domainStorage)
            : base(domainStorage, null)
        {
            PrepareData(actionModel, sectionLogModel);
            CheckboxInitialStatus();
            Images = [];
            var data = DeserializeData<TextData>(actionModel.Data);
            if (data != null)
            {
                IsCheckBox = data.IsCheckBox;
                Title = GetDatabaseLocalizedText(data.LocalizedTextKey);
                SubText = GetDatabaseLocalizedText(data.LocalizedSubTextKey);
                ManualId = data.ManualId;
                // Runs in the background, so images and the description can arrive after
                // construction. LoadImages also replaces ActionLogModel with the stored log.
                Task.Run(LoadImages);
            }
            _blobStoreService = Mvx.IoCProvider.Resolve<IBlobStoreService>();
            // Updates this cell when the comment and photo page returns its images.
            _loadToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<NavigationBackMessage<IEnumerable<ImageViewModel>>>(OnMessageReceived);
        }

        /// <summary>
        /// Reuses the section's existing log for this action, matched by ActionId. Otherwise it
        /// creates a log with IsSuccess null and saves it straight away so it exists in storage.
        /// </summary>
        protected virtual void PrepareData(Action actionModel, SectionLog sectionLogModel)
        {
            var existingActionLog =
                sectionLogModel?.ActionLogs?.FirstOrDefault(al => al.ActionId == actionModel.Id);

            if (existingActionLog != null)
            {
                ActionLogModel = existingActionLog;
            }
            else
            {
                ActionLogModel = new ActionLog
                {
                    ActionId = actionModel.Id,
                    IsSuccess = null,
                    SectionLogId = sectionLogModel.Id
                };
                // This calls the override, which first rewrites IsSuccess from State (still at its
                // default value here), then stores the log and takes the returned instance.
                SaveActionLog();
            }
        }

        /// <summary>
        /// Picks the summary from the comment. No comment gives an empty string. Any non-blank text
        /// gives AddedComment plus the photo suffix. Blank text with photos gives Added plus the
        /// photo count text. Anything else gives an empty string. For example, text "ok" with 3
        /// photos gives AddedComment followed by AndPhotos formatted with 3.
        /// </summary>
        private void SetDescription(Comment comment = null)
        {
            // No comment
            if (comment == null)
            {
                CommentsDescription = string.Empty;
                return;
            }

            if (!string.IsNullOrEmpty(comment.Text) && !string.IsNullOrWhiteSpace(comment.Text))
            {
                CommentsDescription = LocalizedStrings.GetString("ActionTextCellModel.AddedComment") + PhotosCommentTextForCount(comment.Photos?.Count);
                return;
            }
            // Only photos but no comment
            if (comment.Photos.AnyOrNull())
            {
                CommentsDescription = LocalizedStrings.GetString("ActionTextCellModel.Added")
                                      + PhotosTextForCount(comment.Photos.Count);
                return;
            }

            CommentsDescription = string.Empty;
        }

        /// <summary>
        /// Suffix for a comment that also has photos. Null, zero or a negative count gives an empty
        /// string, 1 uses the AndPhoto format and 2 or more use AndPhotos, each formatted with the
        /// count.
        /// </summary>
        private string PhotosCommentTextForCount(int? count)
        {
            if (count is null or < 1)
            {
                return string.Empty;
            }

            if (count == 1)
            {
                return string.Format(LocalizedStrings.GetString("ActionTextCellModel.AndPhoto"), count);
            }

            return string.Format(LocalizedStrings.GetString("ActionTextCellModel.AndPhotos"), count);
        }

        /// <summary>
        /// Same rule as PhotosCommentTextForCount but with the Photo and Photos texts. It is used
        /// when there are photos and no comment text.
        /// </summary>
        private string PhotosTextForCount(int? count)
        {
            if (count is null or < 1)
            {
                return string.Empty;
            }

            if (count == 1)
            {
                return string.Format(LocalizedStrings.GetString("ActionTextCellModel.Photo"), count);
            }

            return string.Format(LocalizedStrings.GetString("ActionTextCellModel.Photos"), count);
        }

        /// <summary>
        /// Inverse of the mapping in SaveActionLog: IsSuccess true gives Checked, false gives
        /// NotResolved and null gives Uncheck. Because it goes through the State setter, a state
        /// that differs from the current one is saved back at once.
        /// </summary>
        protected void CheckboxInitialStatus()
        {
            if (ActionLogModel.IsSuccess.HasValue)
            {
                if (ActionLogModel.IsSuccess.Value)
                {
                    State = CheckboxState.Checked;
                }
                else
                {
                    State = CheckboxState.NotResolved;
                }
            }
            else
            {
                State = CheckboxState.Uncheck;
            }
        }

        /// <summary>
        /// Every cell receives this message type. A cell acts only when the message comes from
        /// CommentAndPhotoViewModel, carries data, and that page's comment belongs to this cell's
        /// log. The description and images are then taken from the message rather than reloaded
        /// from storage.
        /// </summary>
        private void OnMessageReceived(NavigationBackMessage<IEnumerable<ImageViewModel>> obj)
        {
            if (obj.Sender is CommentAndPhotoViewModel vm)
            {
                if (obj.Data != null && vm.CommentModel != null && vm.CommentModel.ActionLogId == ActionLogModel.Id)
                {
                    SetDescription(vm.CommentModel);
                    Images = obj.Data.ToList();
                }
            }
        }

        /// <summary>
        /// Reloads this cell's log with its comment from storage and reads each photo's thumbnail
        /// from the MaintenanceThumbnailImages blob store, one after another. It then sets Images
        /// and the description once at the end. Each ImageViewModel keeps the full photo name
        /// together with the thumbnail bytes. A call made while IsLoading is true returns at once
        /// without waiting for the running load.
        /// </summary>
        public async Task LoadImages()
        {
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            var images = new List<ImageViewModel>();
            ActionLogModel = DomainStorage.ServiceReports.GetActionLogWithComment(ActionLogModel.Id);
            var comment = ActionLogModel.Comment;
            if (comment != null)
            {
                _comment = comment.Text;
                if (comment.Photos != null && comment.Photos.Any())
                {
                    foreach (var image in comment.Photos)
                    {
                        Logger.Logger.Log_Action(this, $"LOADED {comment.Photos.Count}");
                        var data = await _blobStoreService
                            .ReadAllBytes(BlobStorageMode.MaintenanceThumbnailImages, image.ThumbnailName);
                        images.Add(new ImageViewModel(new MediaImageFile { Name = image.Name, Data = data }));
                    }
                }
            }
            
            Images = images;

            SetDescription(comment);
            IsLoading = false;
        }

        /// <summary>
        /// Maps State to IsSuccess before the base class stores the log: NotResolved is false,
        /// Uncheck is null and Checked is true. Any other state leaves IsSuccess as it is.
        /// </summary>
        public override void SaveActionLog()
        {
            switch (State)
            {
                case CheckboxState.NotResolved:
                    ActionLogModel.IsSuccess = false;
                    break;
                case CheckboxState.Uncheck:
                    ActionLogModel.IsSuccess = null;
                    break;
                case CheckboxState.Checked:
                    ActionLogModel.IsSuccess = true;
                    break;
            }
            base.SaveActionLog();
        }
    }
}
