/*
 * Checks the combox once and completes any firmware update it reports as in progress. It creates
 * both updaters from the client and reads the initial combox status. For a combox update it only
 * queries the last status. For an end-device update it queries the status and, on the
 * device-restarted or waited-too-long errors, ends the warning interface and queries the status
 * again. Exceptions inside this work are logged and swallowed.
 */
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logger;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public class CommunicationRestoreService : ICommunicationRestoreService
    {
        private readonly IComboxClient _comboxClient;

        public CommunicationRestoreService(IComboxClient comboxClient)
        {
            _comboxClient = comboxClient;
        }

        public async Task RestoreComboxState()
        {
            Logger.Logger.Log_FunctionStart();
            try
            {
                var comboxFirmwareUpdater = _comboxClient.CreateComboxFirmwareUpdater();
                var endDeviceFirmwareUpdater = _comboxClient.CreateEndDeviceFirmwareUpdater();

                var comboxStatus = await _comboxClient.GetInitialComboxStatus();

                // A null status skips both checks.
                if (comboxStatus != null)
                {
                    if (comboxStatus.IsComboxFirmwareUpdateInProgress)
                    {
                        this.Log_Action("Combox is performing OTA on self");
                        await comboxFirmwareUpdater.GetLastUpdateStatus();
                    }

                    // The two flags are checked independently, so a status that reports both
                    // updates runs both branches in order.
                    if (comboxStatus.IsEndDeviceFirmwareUpdateInProgress)
                    {
                        this.Log_Action("Combox is performing OTA on EndDevice");
                        var deviceUpdateStatus = await endDeviceFirmwareUpdater.GetLastUpdateStatus();

                        if (deviceUpdateStatus.Error == FirmwareUpdateError.UploadToInstaller_DeviceRestarted ||
                            deviceUpdateStatus.Error == FirmwareUpdateError.UploadToInstaller_WaitingTooLong)
                        {
                            this.Log_Action($"Firmware update success: {deviceUpdateStatus.Success}, error: {deviceUpdateStatus.Error}. Ending warning.");
                            // The status is read again after the warning ends.
                            await endDeviceFirmwareUpdater.EndWarningInterface();
                            await endDeviceFirmwareUpdater.GetLastUpdateStatus();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Logger.Log_Exception(ex);
            }
            // Runs after success or after a caught exception alike, so the end entry is written
            // either way.
            Logger.Logger.Log_FunctionEnd();
        }
    }
}
