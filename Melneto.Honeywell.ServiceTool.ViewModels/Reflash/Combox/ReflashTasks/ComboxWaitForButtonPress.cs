/*
 * Middle reflash step: shows a dialog asking for the Combox button press, awaits the firmware
 * updater's WaitForButtonPress, then closes the dialog. The updater is created in the constructor.
 * Failures are handled like in the other tasks: the last status is queried, the dialog is closed
 * if it is open, and the error is wrapped in a UIException with a localized or default message.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using System;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox.ReflashTasks
{
    public class ComboxWaitForButtonPress : ReflashTask
    {
        private readonly IUserInteractionProvider _userInteraction;
        private readonly IComboxFirmwareUpdater _comboxFirmwareUpdater;

        public ComboxWaitForButtonPress(IComboxClient comboxClient, IUserInteractionProvider userInteraction)
        {
            _comboxFirmwareUpdater = comboxClient.CreateComboxFirmwareUpdater();
            _userInteraction = userInteraction;
        }

        public override async Task Execute()
        {
            IUpdateDialog updateDialog = null;

            try
            {
                updateDialog = await _userInteraction.ButtonPressDialogAsync();
                updateDialog.Title = LocalizedStrings.GetString("WaitForComboxButtonPressMessage");
                // Execution waits here until the updater's wait completes or throws, and the
                // dialog stays open meanwhile.
                await _comboxFirmwareUpdater.WaitForButtonPress();

                updateDialog.Close();

            }
            catch (Exception ex)
            {
                await _comboxFirmwareUpdater.GetLastUpdateStatus();
                updateDialog?.Close();

                throw new UIException(ex is FirmwareUpdateException e ? GetLocalizedMessageForError(e) : DefaultExceptionMessage, ex);
            }
        }
    }
}
