/*
 * Drives an end-device firmware update over the Combox connection as a chain of over-the-air
 * status steps. Each public step can send one command, then polls the device status every 500 ms
 * through RunActionOnStatus. A per-step callback reads each status and either keeps polling, sets
 * Stop to finish the step, or throws a FirmwareUpdateException. Each step stops on the statuses
 * that the next step accepts. For example, upload stops on WaitForButton or ButtonPressed, which
 * WaitForButtonPress accepts. StartUpdate stops on FlashingInProgress, where FlashingIsProceeding
 * takes over and reports progress.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model;
using Melneto.Honeywell.ServiceTool.Logger;
using System.Net;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.FirmwareUpdaters
{
    internal class EndDeviceFirmwareUpdater : IEndDeviceFirmwareUpdater
    {
        /// <summary>
        /// Single channel for every status query, command and file upload made by this class.
        /// </summary>
        private readonly IComboxCommunicationProvider _comboxCommunicationProvider;

        /// <summary>
        /// Raised once per poll in which FlashingIsProceeding sees FlashingInProgress, carrying the
        /// progress value from that response.
        /// </summary>
        public event EventHandler<EndDeviceFirmwareUpdateProgressChangedEventArgs> EndDeviceFirmwareUpdateProgressChanged;

        public EndDeviceFirmwareUpdater(IComboxCommunicationProvider comboxCommunicationProvider)
        {
            _comboxCommunicationProvider = comboxCommunicationProvider;
        }

        /// <summary>
        /// Reads the status once, without polling. The null-conditional chain means a null result
        /// or null Data gives success false and a null error. Success is true only for
        /// FirmwareUpdateSuccessful. Any other status is turned into an error through
        /// ToFirmwareUpdateError.
        /// </summary>
        public async Task<FirmwareUpdateStatus> GetLastUpdateStatus()
        {
            var result = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.EndDeviceFirmwareUpdateStatus);

            var success = result?.Data?.Status == OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful;
            var error = result?.Data?.Status.ToFirmwareUpdateError();

            return new FirmwareUpdateStatus(success, error);
        }

        /// <summary>
        /// Sends EndDeviceEndWarning and then keeps polling while the device reports WaitForButton
        /// or ButtonPressed. The step ends normally only when FirmwareUpdateFailed is reported. Any
        /// other status throws InvalidStatus.
        /// </summary>
        public async Task EndWarningInterface()
        {
            await RunActionOnStatus(result =>
            {
                if (result.Error != null) { throw result.Error; }
                switch (result.Response.Status)
                {
                    case OverTheAirUpdateProgressStatus.FirmwareUpdateFailed:
                        result.Stop = true;
                        break;
                    case OverTheAirUpdateProgressStatus.WaitForButton:
                    case OverTheAirUpdateProgressStatus.ButtonPressed:
                        break;
                    default:
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
                }
            }, OverTheAirUpdateStatusAction.EndDeviceEndWarning);
        }

        /// <summary>
        /// Checks the previous update's outcome before uploading, so a device whose last update
        /// failed raises LastVerificationFailed and no file is sent.
        /// </summary>
        public async Task UploadAndVerifyFirmwareFile(byte[] firmwareData)
        {
            await VerifyLastUpdate();
            await UploadFirmwareFile(firmwareData);
        }

        /// <summary>
        /// Sends no command and only polls. WaitForButton keeps waiting, ButtonPressed ends the
        /// step, and TimeoutExceeded becomes a Timeout error.
        /// </summary>
        public async Task WaitForButtonPress()
        {
            await RunActionOnStatus(result =>
            {
                if (result.Error != null) { throw result.Error; }
                switch (result.Response.Status)
                {
                    case OverTheAirUpdateProgressStatus.WaitForButton:
                        break;
                    case OverTheAirUpdateProgressStatus.ButtonPressed:
                        result.Stop = true;
                        break;
                    case OverTheAirUpdateProgressStatus.TimeoutExceeded:
                        throw new FirmwareUpdateException(FirmwareUpdateError.Timeout);
                    default:
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
                }
            });
        }

        public async Task StartUpdate()
        {
            // Captured by the callback, so it keeps its value across polls and records that
            // OtaConfirmed was seen at least once.
            var otaConfirmed = false;
            await RunActionOnStatus(result =>
           {
               // Once OtaConfirmed has been seen, an error that is a WebException ends the step
               // quietly instead of being rethrown. Before confirmation the same error is thrown
               // by the next check.
               if (otaConfirmed && result.Error != null && result.Error is WebException)
               {
                   result.Stop = true;
                   return;
               }
               if (result.Error != null) { throw result.Error; }
               switch (result.Response.Status)
               {
                   // Confirmation alone does not finish the step; polling continues until
                   // FlashingInProgress arrives.
                   case OverTheAirUpdateProgressStatus.OtaConfirmed:
                       otaConfirmed = true;
                       break;
                   case OverTheAirUpdateProgressStatus.FlashingInProgress:
                       result.Stop = true;
                       break;
                   case OverTheAirUpdateProgressStatus.TimeoutExceeded:
                       throw new FirmwareUpdateException(FirmwareUpdateError.Timeout);
                   case OverTheAirUpdateProgressStatus.FirmwareUpdateFailed:
                       throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareUpdateFailed);
                   case OverTheAirUpdateProgressStatus.ProgrammingInterfaceWarning:
                       throw new FirmwareUpdateException(FirmwareUpdateError.ProgrammingInterfaceWarning);
                   case OverTheAirUpdateProgressStatus.FirmwareUpdateWarning:
                       throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareUpdateWarning);
                   default:
                       throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
               }
           }, OverTheAirUpdateStatusAction.StartEndDeviceFirmwareUpdate);
        }

        /// <summary>
        /// Sends no command and polls until the device reports FirmwareUpdateSuccessful or
        /// ReadyForNewUpdate.
        /// </summary>
        public async Task FlashingIsProceeding()
        {
            await RunActionOnStatus(result =>
            {
                if (result.Error != null) { throw result.Error; }
                switch (result.Response.Status)
                {
                    case OverTheAirUpdateProgressStatus.FlashingInProgress:
                        EndDeviceFirmwareUpdateProgressChanged?.Invoke(this, new EndDeviceFirmwareUpdateProgressChangedEventArgs(result.Response.Progress));
                        break;
                    case OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful:
                    case OverTheAirUpdateProgressStatus.ReadyForNewUpdate:
                        result.Stop = true;
                        break;
                    case OverTheAirUpdateProgressStatus.FirmwareUpdateFailed:
                        throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareUpdateFailed);
                    case OverTheAirUpdateProgressStatus.ProgrammingInterfaceWarning:
                        throw new FirmwareUpdateException(FirmwareUpdateError.ProgrammingInterfaceWarning);
                    case OverTheAirUpdateProgressStatus.FirmwareUpdateWarning:
                        throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareUpdateWarning);
                    // OtaConfirmed can still be reported while flashing begins, so it is ignored
                    // rather than treated as an invalid status.
                    case OverTheAirUpdateProgressStatus.OtaConfirmed:
                        break;
                    default:
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
                }
            });
        }

        /// <summary>
        /// Uses the same status query as GetLastUpdateStatus but only rejects a recorded failure.
        /// </summary>
        private async Task VerifyLastUpdate()
        {
            var result = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.EndDeviceFirmwareUpdateStatus);

            // Only FirmwareUpdateFailed reaches the throw. Any status other than success or
            // failure, including a null result, falls into the empty first branch and lets the
            // upload go ahead. For example, FileVerification is neither value, so nothing happens.
            // FirmwareUpdateFailed fails the first test and passes the second, so it throws.
            if (result?.Data.Status != OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful && result?.Data.Status != OverTheAirUpdateProgressStatus.FirmwareUpdateFailed)
            {
            }
            else if (result?.Data.Status != OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful)
            {
                throw new FirmwareUpdateException(FirmwareUpdateError.LastVerificationFailed);
            }
        }

        private async Task UploadFirmwareFile(byte[] firmwareData)
        {
            // A false return from the upload raises UploadFailed before any status command is
            // sent.
            var filetUploadSuccessfull = await _comboxCommunicationProvider.UploadFile(FileTransferType.EndDeviceFw, firmwareData);

            if (!filetUploadSuccessfull)
            {
                throw new FirmwareUpdateException(FirmwareUpdateError.UploadFailed);
            }

            // After the file is accepted, StartEndDeviceFirmwareUpdate is sent and polling
            // continues through FileVerification. The step ends once the device waits for, or has
            // already seen, the button press.
            await RunActionOnStatus(result =>
            {
                if (result.Error != null) { throw result.Error; }
                switch (result.Response.Status)
                {
                    case OverTheAirUpdateProgressStatus.WaitForButton:
                    case OverTheAirUpdateProgressStatus.ButtonPressed:
                        result.Stop = true;
                        break;
                    case OverTheAirUpdateProgressStatus.InvalidFirmwareFile:
                    case OverTheAirUpdateProgressStatus.InvalidRules:
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidFirmwareData);
                    // Each rejection status maps to its own FirmwareUpdateError, so the caller can
                    // tell bad data from a busy device or a missing file.
                    case OverTheAirUpdateProgressStatus.FirmwareUpdatedCancelledDeviceBusy:
                        throw new FirmwareUpdateException(FirmwareUpdateError.DeviceBusy);
                    case OverTheAirUpdateProgressStatus.FirmwareFileMissing:
                        throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareFileMissing);
                    case OverTheAirUpdateProgressStatus.FileVerification:
                        break;
                    case OverTheAirUpdateProgressStatus.ButtonBroken:
                        throw new FirmwareUpdateException(FirmwareUpdateError.ProgrammingInterfaceBroken);
                    case OverTheAirUpdateProgressStatus.FlashingUnsupported:
                        throw new FirmwareUpdateException(FirmwareUpdateError.FlashingUnsupported);
                    default:
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
                }
            }, OverTheAirUpdateStatusAction.StartEndDeviceFirmwareUpdate);
        }

        /// <summary>
        /// Runs one step. It optionally sends moveForwardCommand once, then polls
        /// EndDeviceFirmwareUpdateStatus until the action sets Stop or throws. The loop has no
        /// attempt limit of its own, so an action that never stops keeps polling.
        /// </summary>
        private async Task RunActionOnStatus(
            Action<FirmwareUpdateActionResult> action,
            OverTheAirUpdateStatusAction? moveForwardCommand = null)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            var stopChecking = false;

            if (moveForwardCommand != null)
            {
                Logger.Logger.Log_Action(this, $"ACTION: {moveForwardCommand.Value}");

                // Communication failures are stored in Error rather than propagated, so each
                // callback decides whether a failure ends the step.
                FirmwareUpdateActionResult result = new FirmwareUpdateActionResult();
                try
                {
                    var response = await _comboxCommunicationProvider.OverTheAirUpdateStatus(moveForwardCommand.Value);
                    if (response == null)
                    {
                        // A null reply throws FirmwareUpdateException from inside the try. The
                        // catch only names ComboxCommunicationException, so this is not turned
                        // into an Error field.
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
                    }
                    result.Response = response.Data;
                }
                catch (ComboxCommunicationException ex)
                {
                    result.Error = ex;
                }
                Logger.Logger.Log_Action(this, $"STATUS: {result.Response?.Status}");
                action?.Invoke(result);
                // If the command's own reply already ends the step, the polling loop below never
                // runs.
                stopChecking = result.Stop;
            }

            while (!stopChecking)
            {
                // Each poll waits 500 ms first, so even the first status check after a command is
                // delayed.
                await Task.Delay(500);

                Logger.Logger.Log_Action(this, $"ACTION: {OverTheAirUpdateStatusAction.EndDeviceFirmwareUpdateStatus}");

                FirmwareUpdateActionResult result = new FirmwareUpdateActionResult();
                try
                {
                    var response = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.EndDeviceFirmwareUpdateStatus);
                    if (response == null)
                    {
                        throw new FirmwareUpdateException(FirmwareUpdateError.InvalidStatus);
                    }
                    result.Response = response.Data;
                }
                catch (ComboxCommunicationException ex)
                {
                    result.Error = ex;
                }

                Logger.Logger.Log_Action(this, $"STATUS: {result?.Response?.Status}");

                // A poll that yields neither a status nor an error skips the action, so that poll
                // cannot set Stop.
                if (result?.Response?.Status != null || result?.Error != null)
                {
                    action?.Invoke(result);
                }
                stopChecking = result.Stop;
            }
        }
    }
}
