/*
 * First Combox reflash step. Once the user confirms, it checks the connection, reads the latest
 * Combox firmware file from blob storage and has the device upload and verify it, with a loading
 * dialog shown meanwhile. Declining ends the reflash with ReflashEndsException. Failures inside
 * the try become a UIException, which ComboxReflashService shows as a message.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using System;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox.ReflashTasks
{
    public class ComboxFileVerification : ReflashTask
    {
        private readonly IUserInteractionProvider _userInteraction;
        private readonly IComboxClient _comboxClient;
        private readonly IServiceToolDomainStorage _domainStorage;
        private readonly IBlobStoreService _blobStoreService;

        public ComboxFileVerification(IUserInteractionProvider userInteraction, IComboxClient comboxClient, IServiceToolDomainStorage domainStorage, IBlobStoreService blobStoreService)
        {
            _userInteraction = userInteraction;
            _comboxClient = comboxClient;
            _domainStorage = domainStorage;
            _blobStoreService = blobStoreService;
        }

        public override async Task Execute()
        {
            IUpdateLoadingDialog updateDialog = null;


            // The confirmation sits outside the try, so ReflashEndsException reaches the caller
            // unwrapped, and no firmware updater is created when the user cancels.
            if (!await _userInteraction.ConfirmAsync(LocalizedStrings.GetString("ComboxFirmwareUpdateConfirmMessage"), LocalizedStrings.GetString("Install"), LocalizedStrings.GetString("Cancel")))
            {
                throw new ReflashEndsException();
            }

            var firmwareUpdater = _comboxClient.CreateComboxFirmwareUpdater();
            try
            {
                await _userInteraction.MessageAsync(LocalizedStrings.GetString("ComboxReflashCablesCheck"), LocalizedStrings.GetString("GotIt"));
                
                updateDialog = await _userInteraction.FirmwareFileCheckDialogAsync();
                updateDialog.Title = LocalizedStrings.GetString("CheckingNewFirmware");
                // This plain Exception is not a FirmwareUpdateException, so the catch replaces its
                // localized text with DefaultExceptionMessage and keeps it only as the inner
                // exception.
                if (!_comboxClient.ConnectionStatus.IsComboxConnected)
                {
                    throw new Exception(LocalizedStrings.GetString("CannotEstablishComboxConnection"));
                }

                ComboxFirmware currentComboxFirmware = _domainStorage.ComboxFirmwares.GetLatestComboxFirmware();

                var firmwareContent = await _blobStoreService.ReadAllBytes(BlobStorageMode.ByFilePath, currentComboxFirmware.File);
                await firmwareUpdater.UploadAndVerifyFirmwareFile(firmwareContent);

                updateDialog.Close();
            }
            catch (Exception ex)
            {
                // The last update status is awaited before the dialog closes, and its result is
                // not used here. updateDialog is still null if the failure happened before the
                // dialog opened, which is why Close is null-conditional.
                await firmwareUpdater.GetLastUpdateStatus();
                updateDialog?.Close();


                // Firmware update errors get their text from GetLocalizedMessageForError, and
                // anything else gets DefaultExceptionMessage; the original exception becomes the
                // inner exception.
                throw new UIException(ex is FirmwareUpdateException e ? GetLocalizedMessageForError(e) : DefaultExceptionMessage, ex);
            }
        }
    }
}
