/*
 * Reflash task that runs the flashing step on the end device and forwards progress to a listener.
 * The constructor subscribes to the updater's progress event once. Each event copies its Progress
 * value to whichever listener SetListener last stored, and events are ignored while no listener is
 * set. The periodic combox connection check is stopped while flashing and restarted on success or
 * failure.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice.ReflashTasks;

public class EndDeviceFlashingIsProceeding : ReflashTask
{
    private IProgressListener _listener;

    private readonly IEndDeviceFirmwareUpdater _endDeviceFirmwareUpdater;
    private readonly IComboxClient _comboxClient;

    public EndDeviceFlashingIsProceeding(IComboxClient comboxClient)
    {
        _comboxClient = comboxClient;
        _endDeviceFirmwareUpdater = comboxClient.CreateEndDeviceFirmwareUpdater();
        _endDeviceFirmwareUpdater.EndDeviceFirmwareUpdateProgressChanged += (sender, args) =>
        {
            if (_listener is not null)
            {
                _listener.Progress = args.Progress;
            }
        };
    }
    public void SetListener(IProgressListener listener)
    {
        _listener = listener;
    }

    public override async Task Execute()
    {
        try
        {
            _comboxClient.StopPeriodicalConnectionCheck();
            await _endDeviceFirmwareUpdater.FlashingIsProceeding();
            _comboxClient.StartPeriodicalConnectionCheck();
        }
        catch (FirmwareUpdateException)
        {
            // The check is restarted first, and then the updater's own exception passes to callers
            // unwrapped.
            _comboxClient.StartPeriodicalConnectionCheck();
            throw;
        }
        catch (Exception ex)
        {
            // Other failures query the last status, choose the message, restart the check and then
            // wrap the exception in a UIException.
            await _endDeviceFirmwareUpdater.GetLastUpdateStatus();
            string message = ex is FirmwareUpdateException fu ? GetLocalizedMessageForError(fu) : DefaultExceptionMessage;
            _comboxClient.StartPeriodicalConnectionCheck();
            throw new UIException(message, ex);
        }
    }
}
