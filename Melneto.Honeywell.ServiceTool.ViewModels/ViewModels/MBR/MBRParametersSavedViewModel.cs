/*
 * Confirmation screen shown after parameters are saved. It lets the user continue to the
 * boiler-info connection screen or open a manual PDF. Prepare stores the context that Initialize
 * then uses to look up a manual for the operation type and boiler type. Initialize also
 * unregisters recipes on the Combox client.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross.Commands;
using MvvmCross;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRParametersSavedViewModel : OperationViewModel, IMvxViewModel<OperationContextRequestBy2>
    {
        private int? _manualId;

        public IMvxAsyncCommand ContinueCommand { get; }

        public IMvxAsyncCommand ReplaceManualCommand { get; }

        /// <summary>
        /// Derived from ManualId, so the ManualId setter raises change notifications for both
        /// properties.
        /// </summary>
        public bool IsManualAvailable => ManualId != null;

        public int? ManualId
        {
            get => _manualId;
            private set
            {
                if (_manualId == value)
                    return;

                _manualId = value;

                RaisePropertyChanged(() => IsManualAvailable);
                RaisePropertyChanged(() => ManualId);
            }
        }

        public MBRParametersSavedViewModel()
        {
            Title = GetLocalizedString("Title");

            ContinueCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<MBRConnectToBoilerInfoViewModel, OperationContextRequestBy2>(OperationContext2);
            });

            ReplaceManualCommand = new MvxAsyncCommand(async () =>
            {
                // Without a mapped manual the command does nothing.
                if (ManualId != null)
                {
                    IUserInteractionProvider userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();

                    ManualFile manual = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ManualsFiles.GetManualFile(ManualId.Value);

                    IDialog dialog = await userInteractionProvider.LoadingDialogAsync();

                    byte[] bytes;
                    try
                    {
                        // The blob path is the localized value of the manual's path key.
                        string path = Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>().GetLocalizedString(manual.PathLocalizedKey, DependentObjectTypes.NetworkTranslationFile);

                        bytes = await Mvx.IoCProvider.Resolve<IBlobStoreService>().ReadAllBytes(BlobStorageMode.LocalCache, path);
                    }
                    finally
                    {
                        dialog.Close();
                    }

                    await userInteractionProvider.ShowPDF(bytes);
                }
            });
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Depends on Prepare having set OperationContext2.
            ManualId =
                DomainStorage
                    .ManualOperationMapping
                    .GetManualId(OperationContext2.OperationTypeId, OperationContext2.BoilerTypeId);

            // Raised again explicitly because the setter raises nothing when ManualId stays null.
            await RaisePropertyChanged(() => IsManualAvailable);

            await Mvx.IoCProvider.Resolve<IComboxClient>().UnregisterRecipes();
        }
    }
}
