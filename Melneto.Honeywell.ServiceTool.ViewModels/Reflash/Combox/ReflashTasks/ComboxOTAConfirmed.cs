/*
 * Final reflash step: shows a progress dialog and starts the Combox firmware update. A successful
 * start is reported to the caller as ComboxLostConnectionException, which ComboxReflashService
 * passes on. The firmware updater is created once, in the constructor.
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
    public class ComboxOTAConfirmed : ReflashTask
    {
        private readonly IUserInteractionProvider _userInteraction;
        private readonly IComboxFirmwareUpdater _comboxFirmwareUpdater;

        public ComboxOTAConfirmed(IUserInteractionProvider userInteraction, IComboxClient comboxClient)
        {
            _userInteraction = userInteraction;
            _comboxFirmwareUpdater = comboxClient.CreateComboxFirmwareUpdater();
        }

        public override async Task Execute()
        {
            IUpdateTextLoadingDialog updateDialog = null;
           
            try
            {
                
                updateDialog = await _userInteraction.UpdateProgressDialogAsync();
                updateDialog.Title = LocalizedStrings.GetString("ComboxReflashInProgressDialogTitle");
                updateDialog.SubTitle = LocalizedStrings.GetString("ComboxReflashInProgressDialogSubTitle");
                updateDialog.Text = LocalizedStrings.GetString("ComboxReflashInProgressDialogSubText");

                await _comboxFirmwareUpdater.StartUpdate();
                updateDialog.Close();
                // Reached only after StartUpdate completes, so a successful start always ends in
                // this exception rather than a normal return.
                throw new ComboxLostConnectionException();
            }
            catch (ComboxLostConnectionException)
            {
                // Rethrown unwrapped. This catch must stay ahead of the general one; otherwise the
                // exception would become a UIException and only be shown as a message.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures get the same handling as in the other tasks: the last status is
                // queried, the dialog is closed if it opened, and the error is wrapped in a
                // UIException.
                await _comboxFirmwareUpdater.GetLastUpdateStatus();
                updateDialog?.Close();

                throw new UIException(ex is FirmwareUpdateException e ? GetLocalizedMessageForError(e) : DefaultExceptionMessage, ex);
            }
        }
    }
}
