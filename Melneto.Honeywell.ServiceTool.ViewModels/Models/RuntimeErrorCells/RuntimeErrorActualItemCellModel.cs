/*
 * A list cell for an active runtime error that shows its displayed code and name as the title and
 * offers two commands, one opening the error's detail page and one opening its manual as a PDF.
 * SetError copies every shown field from a RuntimeErrorInfo, so the same cell can be refreshed in
 * place. It also re-announces IsManualAvailable, because that flag derives from the private manual
 * id rather than from a notifying setter. The manual command does nothing when no manual id is
 * set.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells
{
    public class RuntimeErrorActualItemCellModel : BaseActionCellModel
    {
        private string errorCode;
        private string errorName;
        private int? manualId;
        private RuntimeErrorInfo errorData;

        public string ErrorCode
        {
            get => errorCode;
            set
            {
                if (string.Equals(errorCode, value, System.StringComparison.Ordinal)) return;

                errorCode = value;
                RaisePropertyChanged(() => ErrorCode);
            }
        }

        public string ErrorName
        {
            get => errorName;
            set
            {
                if (string.Equals(errorName, value, System.StringComparison.Ordinal)) return;

                errorName = value;
                RaisePropertyChanged(() => ErrorName);
            }
        }

        public RuntimeErrorInfo ErrorData
        {
            get => errorData;
            set
            {
                if (Equals(errorData, value)) return;

                errorData = value;
                RaisePropertyChanged(() => ErrorData);
            }
        }

        private MvxAsyncCommand _onClickCommand;

        /// <summary>
        /// Navigates with the raw Code rather than DisplayedCode and a null context. ErrorData is
        /// read when the command runs, so a later SetError changes the target.
        /// </summary>
        public MvxAsyncCommand OnClickCommand => _onClickCommand ??= new MvxAsyncCommand(async () =>
        {
            var parameter = new RuntimeErrorDetailViewModel.Parameter
            {
                ErrorCode = ErrorData.Code,
                Context = null
            };
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<RuntimeErrorDetailViewModel, RuntimeErrorDetailViewModel.Parameter>(parameter);
        });

        private MvxAsyncCommand _openManualCommand;

        public MvxAsyncCommand OpenManualCommand => _openManualCommand ??= new MvxAsyncCommand(async () =>
        {
            // Without a manual id the command completes without showing anything.
            if (manualId.HasValue)
            {
                var userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
                var manual = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ManualsFiles.GetManualFile(manualId.Value);
                // The loading dialog is closed in finally, so a failing path lookup or download
                // does not leave it open. The exception then propagates and ShowPDF is not
                // reached.
                var dialog = await userInteractionProvider.LoadingDialogAsync();
                byte[] bytes;
                try
                {
                    // The blob path is resolved from the manual's localized key with no dependent
                    // object type, then read in machine-specific storage mode.
                    string remotePath = Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>().GetLocalizedString(manual.PathLocalizedKey, DependentObjectTypes.None);
                    bytes = await Mvx.IoCProvider.Resolve<IBlobStoreService>().ReadAllBytes(BlobStorageMode.MachineSpecific, remotePath);
                }
                finally
                {
                    dialog.Close();
                }

                await userInteractionProvider.ShowPDF(bytes);
            }
        });

        public bool IsManualAvailable => manualId.HasValue;

        /// <summary>
        /// SetError dereferences errorData, so a null argument throws here.
        /// </summary>
        public RuntimeErrorActualItemCellModel(RuntimeErrorInfo errorData) : base()
        {
            SetError(errorData);
        }

        public void SetError(RuntimeErrorInfo errorData)
        {
            ErrorData = errorData;
            ErrorCode = errorData.DisplayedCode;
            ErrorName = errorData.Name;
            manualId = errorData.ManualId;
            // For example, DisplayedCode "A1" and Name "Name" give Title "A1 Name".
            Title = ErrorCode + " " + ErrorName;
            // manualId has no notifying setter, so the derived flag is raised explicitly here.
            RaisePropertyChanged(nameof(IsManualAvailable));
        }
    }
}
