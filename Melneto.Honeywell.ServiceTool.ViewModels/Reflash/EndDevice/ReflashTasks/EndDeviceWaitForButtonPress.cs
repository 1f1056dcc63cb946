/*
 * Reflash task that shows a button-press dialog, waits until the updater's button-press wait
 * completes, and then closes the dialog. Every exception is caught here, including
 * FirmwareUpdateException: the last status is queried, the dialog is closed, and a UIException is
 * raised with the localized text for the firmware error or the default message.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice.ReflashTasks;

public class EndDeviceWaitForButtonPress : ReflashTask
{
    private readonly IUserInteractionProvider _userInteraction;
    private readonly IEndDeviceFirmwareUpdater _endDeviceFirmwareUpdater;


    public EndDeviceWaitForButtonPress(IComboxClient comboxClient,IUserInteractionProvider userInteraction)
    {
        _endDeviceFirmwareUpdater = comboxClient.CreateEndDeviceFirmwareUpdater();
        _userInteraction = userInteraction;
    }

    public override async Task Execute()
    {
        // Null until the dialog opens, so a failure while opening leaves nothing for the handler
        // to close.
        IUpdateDialog updateDialog = null;
        try
        {
            updateDialog = await _userInteraction.ButtonPressDialogAsync();
            updateDialog.Title = LocalizedStrings.GetString("WaitForComboxButtonPressMessage");
            await _endDeviceFirmwareUpdater.WaitForButtonPress();
            updateDialog.Close();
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
