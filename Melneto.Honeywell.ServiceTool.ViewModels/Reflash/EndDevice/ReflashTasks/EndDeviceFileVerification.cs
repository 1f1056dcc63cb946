/*
 * Reflash task that asks the user to confirm the update. It then loads the firmware file named by
 * FirmwareFile from production blob storage and uploads it to the end device for verification,
 * while a checking dialog is shown. FirmwareFile must be set before Execute runs; the store sets
 * it when the main queue is requested. Declining throws ReflashEndsException, which callers let
 * through to end the sequence, and every later failure is wrapped in a UIException.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice.ReflashTasks;

public class EndDeviceFileVerification : ReflashTask
{
    public string FirmwareFile { get; set; }
    
    private readonly IUserInteractionProvider _userInteraction;
    private readonly IEndDeviceFirmwareUpdater _firmwareUpdateProvider;

    private readonly IComboxClient _comboxClient;
    private readonly IBlobStoreService _blobStoreService;


    public EndDeviceFileVerification(IUserInteractionProvider userInteraction,
        IComboxClient comboxClient, IBlobStoreService blobStoreService)
    {
        _userInteraction = userInteraction;
        _firmwareUpdateProvider = comboxClient.CreateEndDeviceFirmwareUpdater();
        _comboxClient = comboxClient;
        _blobStoreService = blobStoreService;
    }

    public override async Task Execute()
    {
        IUpdateLoadingDialog updateDialog = null;
        if (!await _userInteraction.ConfirmAsync(LocalizedStrings.GetString("ComboxFirmwareUpdateConfirmMessage"),
                LocalizedStrings.GetString("Install"), LocalizedStrings.GetString("Cancel")))
        {
            // Thrown before the try block, so it reaches the caller as itself and is not wrapped
            // into a UIException.
            throw new ReflashEndsException();
        }

        try
        {
            updateDialog = await _userInteraction.FirmwareFileCheckDialogAsync();
            updateDialog.Title = LocalizedStrings.GetString("CheckingNewFirmware");
            
            // This is a plain Exception, so the catch below wraps it with the default message, and
            // this localized text survives only as the inner exception's message.
            if (!_comboxClient.ConnectionStatus.IsComboxConnected)
            {
                throw new Exception(LocalizedStrings.GetString("CannotEstablishComboxConnection"));
            }

            var file = await _blobStoreService.ReadAllBytes(BlobStorageMode.Production, FirmwareFile);
            await _firmwareUpdateProvider.UploadAndVerifyFirmwareFile(file);

            updateDialog.Close();
        }
        catch (Exception ex)
        {
            // Every failure queries the updater's last status before the dialog is closed. The
            // dialog is still null if opening it was what failed.
            await _firmwareUpdateProvider.GetLastUpdateStatus();
            updateDialog?.Close();
            if (ex is FirmwareUpdateException fu)
            {
                throw new UIException(GetLocalizedMessageForError(fu), ex);
            }

            throw new UIException(DefaultExceptionMessage, ex);
        }
    }
}
