/*
 * A text action cell that adds a button. The button caption is read from the action's serialized
 * Data, and pressing the button navigates to CommentAndPhotoViewModel for the current action log.
 * The constructor deserializes Data into the private DocumentData shape and localizes
 * LocalizedButtonTextKey. If deserialization gives null, the caption stays null.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class ActionDocumentCellModel : ActionTextCellModel
    {
        private IMvxAsyncCommand _actionCommand;
        /// <summary>
        /// Created on first access and then reused. ActionLogModel.Id is read when the command
        /// runs, not when it is built, so it reflects whichever log is set at that moment.
        /// </summary>
        public IMvxAsyncCommand ActionCommand => _actionCommand = _actionCommand ?? new MvxAsyncCommand(async () => 
        {
            CommentAndPhotoViewModel.Parameter parameter = new CommentAndPhotoViewModel.Parameter()
            {
                ActionLogId = ActionLogModel.Id,
            };
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<CommentAndPhotoViewModel, CommentAndPhotoViewModel.Parameter>(parameter);
        });

        private string actionButtonTitle;
        public string ActionButtonTitle
        {
            get => actionButtonTitle;
            private set
            {
                // Ordinal comparison means a caption that differs only in case still counts as a
                // change and notifies.
                if (string.Equals(actionButtonTitle, value, System.StringComparison.Ordinal)) return;
                actionButtonTitle = value;
                RaisePropertyChanged(nameof(ActionButtonTitle));
            }
        }

        public ActionDocumentCellModel(Logic.Contracts.Domain.Entities.Products.Action actionModel, SectionLog sectionLogModel, IServiceToolDomainStorage domainStorage) :
            base(actionModel, sectionLogModel, domainStorage)
        {
            var localizedData = DeserializeData<DocumentData>(actionModel.Data);
            if (localizedData != null)
            {
                ActionButtonTitle = GetDatabaseLocalizedText(localizedData.LocalizedButtonTextKey);
            }
        }

        /// <summary>
        /// Shape that DeserializeData fills from Action.Data; only the button text key is read from
        /// it.
        /// </summary>
        private class DocumentData
        {
            public string LocalizedButtonTextKey { get; set; }
        }
    }
}
