/*
 * Drives a firmware update on a Combox device through a communication provider, reporting progress
 * as status codes or as FirmwareUpdateException. Callers first upload with
 * UploadAndVerifyFirmwareFile, which checks that no update is pending, uploads the file, then
 * starts and polls the update until the device waits for a button. WaitForButtonPress and
 * StartUpdate then continue the same status sequence. All polling goes through RunActionOnStatus,
 * which hands each response or caught error to a callback. The callback decides whether to keep
 * polling, stop or throw.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.FirmwareUpdaters
{
  internal class ComboxFirmwareUpdater:IComboxFirmwareUpdater
  {
    /// <summary>
    /// All device exchanges go through this provider; the class keeps no other state between calls.
    /// </summary>
    private readonly IComboxCommunicationProvider _comboxCommunicationProvider;

    public ComboxFirmwareUpdater(IComboxCommunicationProvider comboxCommunicationProvider)
    {
      _comboxCommunicationProvider = comboxCommunicationProvider;
    }

    /// <summary>
    /// Reads the status once without polling. finished is true only for FirmwareUpdateSuccessful.
    /// Any other status is turned into an error code.
    /// </summary>
    public async Task<FirmwareUpdateStatus> GetLastUpdateStatus()
    {
      var updateStatus = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.FirmwareUpdateStatus);
      if (updateStatus?.Data is not null)
        Logger.Logger.Log_Action(this, $"EndDeviceFirmwareUpdateProvider - {nameof(GetLastUpdateStatus)}() - {updateStatus.Data.Status}");
      var finished = updateStatus?.Data?.Status is OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful;
      // A null response, or a response with null Data, gives a null error, so finished false with
      // error null can mean no status was read. For example, FirmwareUpdateFailed gives finished
      // false and the mapped error.
      var error = finished || updateStatus is null 
        ? default(FirmwareUpdateError?) 
        : updateStatus.Data?.Status.ToFirmwareUpdateError();
      return new FirmwareUpdateStatus(finished, error);
    }

    /// <summary>
    /// Verification must come first so that an upload is never started while the device still
    /// reports an unfinished or unacknowledged update.
    /// </summary>
    public async Task UploadAndVerifyFirmwareFile(byte[] firmwareData)
    {
      await VerifyLastUpdate();
      await UploadFirmwareFile(firmwareData);
    }

    /// <summary>
    /// Only polls the status and never sends StartFirmwareUpdate. It returns on ButtonPressed and
    /// keeps waiting on WaitForButton.
    /// </summary>
    public async Task WaitForButtonPress()
    {
      await RunActionOnStatus(result =>
      {
        if (result.Error is not null)
          throw new FirmwareUpdateException(FirmwareUpdateError.InternalError);

        switch (result.Response.Status)
        {
          case OverTheAirUpdateProgressStatus.ButtonPressed:
            result.Stop = true;
            break;
          case OverTheAirUpdateProgressStatus.WaitForButton:
            break;
          case OverTheAirUpdateProgressStatus.TimeoutExceeded:
            throw new FirmwareUpdateException(FirmwareUpdateError.TimeoutExceeded);
          default:
            Logger.Logger.Log_Action(this, $"ComboxFirmwareUpdateProvider - {nameof(WaitForButtonPress)}() - {result.Response.Status}");
            throw new FirmwareUpdateException(FirmwareUpdateError.InternalError);
        }
      });
    }

    public async Task StartUpdate()
    {
      var otaConfirmed = false;
      await RunActionOnStatus(result =>
      {
        // Once OtaConfirmed or FlashingInProgress has been seen, a failed or null poll ends the
        // wait normally instead of throwing. For example, OtaConfirmed, then FlashingInProgress,
        // then an exception makes StartUpdate return without error. Before confirmation, the same
        // error throws InternalError.
        if (otaConfirmed && result.Error is not null)
        {
          result.Stop = true;
          return;
        }

        if (result.Error is not null)
          throw new FirmwareUpdateException(FirmwareUpdateError.InternalError);

        switch (result.Response.Status)
        {
          case OverTheAirUpdateProgressStatus.OtaConfirmed:
            otaConfirmed = true;
            break;
          case OverTheAirUpdateProgressStatus.FlashingInProgress:
            otaConfirmed = true;
            break;
          case OverTheAirUpdateProgressStatus.ReadyForNewUpdate:
            result.Stop = otaConfirmed = true;
            break;
          case OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful:
            result.Stop = otaConfirmed = true;
            break;
          case OverTheAirUpdateProgressStatus.TimeoutExceeded:
            throw new FirmwareUpdateException(FirmwareUpdateError.TimeoutExceeded);
          case OverTheAirUpdateProgressStatus.FirmwareUpdateFailed:
            throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareUpdateFailed);
          default:
            Logger.Logger.Log_Action(this, $"ComboxFirmwareUpdateProvider - StartOTA() - {result.Response.Status}");
            throw new FirmwareUpdateException(FirmwareUpdateError.InternalError);
        }
      }, true);
    }

    /// <summary>
    /// Passes only when the device ends up in NoUpdatePending. A null response also fails, because
    /// the null-conditional status is never NoUpdatePending.
    /// </summary>
    private async Task VerifyLastUpdate()
    {
      var updateStatus = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.FirmwareUpdateStatus);
      var success = updateStatus?.Data.Status is OverTheAirUpdateProgressStatus.FirmwareUpdateSuccessful;
      var fail = updateStatus?.Data.Status is OverTheAirUpdateProgressStatus.FirmwareUpdateFailed;

      // After a finished update, whether it succeeded or failed, the status is read a second time.
      // The first read may still report the old result, and the device must already show
      // NoUpdatePending on this second read.
      if (success || fail)
      {
        updateStatus = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.FirmwareUpdateStatus);

        if (updateStatus?.Data.Status is not OverTheAirUpdateProgressStatus.NoUpdatePending)
          throw new FirmwareUpdateException(FirmwareUpdateError.DeviceNotReady);
      }
      else if (updateStatus?.Data.Status is not OverTheAirUpdateProgressStatus.NoUpdatePending)
      {
        throw new FirmwareUpdateException(FirmwareUpdateError.DeviceNotReady);
      }
    }

    private async Task UploadFirmwareFile(byte[] firmwareData)
    {
      var success = await _comboxCommunicationProvider.UploadFile( FileTransferType.ComboxFw, firmwareData);

      if (!success)
        throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareFileUploadFailed);

      // moveForward sends StartFirmwareUpdate right after the upload. Polling then continues
      // through FileVerification until the device asks for, or has received, the button press.
      await RunActionOnStatus(result =>
      {
        if (result.Error is not null)
          throw new FirmwareUpdateException(FirmwareUpdateError.InternalError);

        switch (result.Response.Status)
        {
          case OverTheAirUpdateProgressStatus.FileVerification:
            break;
          case OverTheAirUpdateProgressStatus.WaitForButton:
          case OverTheAirUpdateProgressStatus.ButtonPressed:
            result.Stop = true;
            break;
          case OverTheAirUpdateProgressStatus.InvalidFirmwareFile:
          case OverTheAirUpdateProgressStatus.InvalidRules:
            throw new FirmwareUpdateException(FirmwareUpdateError.InvalidFirmwareFile);
          case OverTheAirUpdateProgressStatus.FirmwareUpdatedCancelledDeviceBusy:
            throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareUpdateCancelledDeviceBusy);
          case OverTheAirUpdateProgressStatus.FirmwareFileMissing:
            throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareFileMissing);
          case OverTheAirUpdateProgressStatus.ButtonBroken:
            throw new FirmwareUpdateException(FirmwareUpdateError.FirmwareFileExchangeButtonBroken);
          default:
            Logger.Logger.Log_Action(this, $"ComboxFirmwareUpdateProvider - {nameof(UploadFirmwareFile)}() - {result.Response.Status}");
            throw new FirmwareUpdateException(FirmwareUpdateError.InternalError);
        }
      }, true);
    }

    /// <summary>
    /// Exceptions from the provider are caught into result.Error rather than thrown, so each
    /// callback decides how to treat them. The loop runs until the callback sets Stop or throws;
    /// nothing here bounds the number of polls.
    /// </summary>
    private async Task RunActionOnStatus(Action<FirmwareUpdateActionResult> action, bool moveForward = false)
    {
      if (action is null)
        throw new ArgumentNullException(nameof(action));

      var stop = false;

      // Sends the start action once with no delay and passes that response to the callback before
      // any status polling. If the callback sets Stop, no polls follow.
      if (moveForward)
      {
        Logger.Logger.Log_Action(this, $"ACTION: {OverTheAirUpdateStatusAction.StartFirmwareUpdate}");
        var result = new FirmwareUpdateActionResult();
        try
        {
          var status = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.StartFirmwareUpdate);
          // Turning a null response into an exception routes it through result.Error like any
          // other communication failure.
          if (status is null)
            throw new NullReferenceException("OTA response is null.");
          result.Response = status.Data;
        }
        catch (Exception error)
        {
          result.Error = error;
        }
        Logger.Logger.Log_Action(this, $"STATUS: {result.Response?.Status}");
        // The callback runs outside the try, so a FirmwareUpdateException it throws leaves
        // RunActionOnStatus and ends the whole operation.
        action.Invoke(result);
        stop = result.Stop;
      }

      while (!stop)
      {
        // Each poll waits 500 ms first, so even the first status query follows a delay.
        await Task.Delay(500);
        Logger.Logger.Log_Action(this, $"ACTION: {OverTheAirUpdateStatusAction.FirmwareUpdateStatus}");
        var result = new FirmwareUpdateActionResult();

        try
        {
          var status = await _comboxCommunicationProvider.OverTheAirUpdateStatus(OverTheAirUpdateStatusAction.FirmwareUpdateStatus);
          if (status is null)
            throw new NullReferenceException("OTA response is null.");
          result.Response = status.Data;
          Logger.Logger.Log_Action(this, $"STATUS: {result.Response.Status}");
        }
        catch (Exception error)
        {
          result.Error = error;
        }
        action.Invoke(result);
        stop = result.Stop;
      }
    }
  }
}
