/*
 * Wraps a comment of a documents section as a cell whose title is the comment text. Its select
 * command opens the comment and photo screen with the ids of the comment and of its document log.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    /// <summary>
    /// A comment with photos of a documents section; selecting it opens it for editing
    /// </summary>
    public class DocumentCellModel : BaseCellModel
    {
        public DocumentCellModel(Comment comment) : base(comment.Text)
        {
            Comment = comment;
            // A comment with no document log passes -1 as its log id.
            SelectCommand = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<CommentAndPhotoViewModel, CommentAndPhotoViewModel.Parameter>(new CommentAndPhotoViewModel.Parameter
                {
                    CommentId = comment.Id,
                    DocumentLogId = comment.DocumentLogId ?? -1
                }));
        }

        public Comment Comment { get; }

        public IMvxAsyncCommand SelectCommand { get; }
    }
}
