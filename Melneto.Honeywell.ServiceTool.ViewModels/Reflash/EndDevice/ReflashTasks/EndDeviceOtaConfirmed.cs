/*
 * Reflash task that starts the firmware update on the end device while a dialog with the
 * cable-check title is shown. A FirmwareUpdateException closes the dialog and propagates
 * unchanged. Any other exception queries the updater's last status, closes the dialog and is
 * wrapped in a UIException with the default message. The same instance runs in both the main queue
 * and the restart-after-warning queue of the store.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice.ReflashTasks;

public class EndDeviceOtaConfirmed : ReflashTask
{
    private readonly IUserInteractionProvider _userInteraction;
    private readonly IEndDeviceFirmwareUpdater _endDeviceFirmwareUpdater;


    public EndDeviceOtaConfirmed(IUserInteractionProvider userInteraction,IComboxClient comboxClient)
    {
        _userInteraction = userInteraction;
        _endDeviceFirmwareUpdater = comboxClient.CreateEndDeviceFirmwareUpdater();
    }

    public override async Task Execute()
    {
        // Stays null if opening the dialog throws, which is why both handlers close it with the
        // null-conditional operator.
        IUpdateLoadingDialog updateDialog = null;
        try
        {
            updateDialog = await _userInteraction.FirmwareFileCheckDialogAsync();
            updateDialog.Title = LocalizedStrings.GetString("CheckingCable");
            await _endDeviceFirmwareUpdater.StartUpdate();
            updateDialog.Close();
        }
        catch (FirmwareUpdateException)
        {
            updateDialog?.Close();
            throw;
        }
        catch (Exception ex)
        {
            await _endDeviceFirmwareUpdater.GetLastUpdateStatus();
            updateDialog?.Close();
            string message = ex is FirmwareUpdateException fu ? GetLocalizedMessageForError(fu) : DefaultExceptionMessage;
            throw new UIException(message, ex);
        }
    }
}
