/*
 * Shows a section's document comments as a list of cells and opens the comment-and-photo screen to
 * add one. PrepareData makes sure the section log has a document log, creating and storing one if
 * it is missing, and then builds one cell per existing comment. The constructor subscribes to
 * NavigationBackMessage<Comment>, so when the comment screen returns, OnMessageReceived either
 * adds a cell or retitles the matching one, then hands the collection to SetCells again.
 * _internalCells is shared by both paths, so the handler relies on PrepareData having created it
 * first.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class DocumentsViewModel : SectionViewModel
    {
        private ObservableCollection<DocumentCellModel> _internalCells;
        private IMvxAsyncCommand<BaseCellModel> _itemSelectedCommand;
        private IMvxAsyncCommand _addDocumentCommand;
        /// <summary>
        /// The token is kept in a field because an MvvmCross messenger subscription lasts only as
        /// long as its token is referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _loadToken;

        public IMvxAsyncCommand<BaseCellModel> ItemSelectedCommand
        {
            get
            {
                // Created once and reused. Cells that are not DocumentCellModel are ignored, and a
                // document cell's selection is handled by that cell's own SelectCommand.
                _itemSelectedCommand = _itemSelectedCommand ??
                                       new MvxAsyncCommand<BaseCellModel>(async (cell) =>
                                       {
                                           if (cell is DocumentCellModel documentCell)
                                               await documentCell.SelectCommand.ExecuteAsync();
                                       });
                return _itemSelectedCommand;
            }
        }

        public IMvxAsyncCommand AddDocumentCommand
        {
            get
            {
                _addDocumentCommand = _addDocumentCommand ??
                                      new MvxAsyncCommand(async () =>
                                      {
                                          // Reads DocumentLog.Id, which PrepareData guarantees
                                          // exists, to tell the comment screen which document log
                                          // to work with.
                                          var parameters = new CommentAndPhotoViewModel.Parameter
                                          {
                                              DocumentLogId = SectionLogModel.DocumentLog.Id
                                          };

                                          await _navigationService
                                              .Navigate<CommentAndPhotoViewModel, CommentAndPhotoViewModel.Parameter>(
                                                  parameters);
                                      });

                return _addDocumentCommand;
            }
        }

        public DocumentsViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(
            section, sectionLog, context, true)
        {
            _loadToken = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                            .Subscribe<NavigationBackMessage<Comment>>(OnMessageReceived);
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            if (sectionLogModel.DocumentLog == null)
            {
                // The stored result is assigned back onto the section log, so later steps and
                // AddDocumentCommand can read its Id.
                DocumentLog docLog = new DocumentLog() {SectionLogId = SectionLogModel.Id};
                sectionLogModel.DocumentLog = DomainStorage.ServiceReports.InsertOrUpdateDocumentLog(docLog);
            }

            _internalCells = new ObservableCollection<DocumentCellModel>();

            // With no comments or a null list, an empty collection is still handed to SetCells so
            // the view has something to bind, and the method stops early.
            if (!sectionLogModel.DocumentLog.Comments.AnyOrNull())
            {
                SetCells(new ObservableTitledCollection<BaseCellModel>(_internalCells));
                return;
            }

            foreach (var comment in sectionLogModel.DocumentLog.Comments)
            {
                var docCellModel = new DocumentCellModel(comment);
                _internalCells.Add(docCellModel);
            }

            SetCells(new ObservableTitledCollection<BaseCellModel>(_internalCells));
        }

        private void OnMessageReceived(NavigationBackMessage<Comment> obj)
        {
            if (obj.Sender is CommentAndPhotoViewModel vm)
            {
                if (obj.Data != null && vm.CommentModel != null)
                {
                    // Matching is by Comment.Id. A returned comment with Id 7 already in the list
                    // only updates that cell's Title to the comment's Text. An unknown Id adds a
                    // new cell at the end.
                    if (!_internalCells.Any(x => x.Comment.Id == obj.Data.Id))
                    {
                        var docCellModel = new DocumentCellModel(obj.Data);
                        _internalCells.Add(docCellModel);
                    }
                    else
                    {
                        _internalCells.First(x => x.Comment.Id == obj.Data.Id).Title = obj.Data.Text;
                    }

                    // The same _internalCells instance is wrapped again and passed to SetCells
                    // after every add or update.
                    SetCells(new ObservableTitledCollection<BaseCellModel>(_internalCells));
                }
            }
        }
    }
}
