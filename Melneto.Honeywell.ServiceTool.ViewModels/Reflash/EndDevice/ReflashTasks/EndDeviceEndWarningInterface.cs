/*
 * Reflash task that tells the end-device firmware updater to end its warning interface and then
 * queries the last update status. Any failure becomes a UIException with the localized text for a
 * FirmwareUpdateException, or with the default reflash error text.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice.ReflashTasks;

public class EndDeviceEndWarningInterface : ReflashTask
{
    private readonly IEndDeviceFirmwareUpdater _endDeviceFirmwareUpdater;


    public EndDeviceEndWarningInterface(IComboxClient comboxClient)
    {
        _endDeviceFirmwareUpdater = comboxClient.CreateEndDeviceFirmwareUpdater();
    }

    public override async Task Execute()
    {
        try
        {
            await _endDeviceFirmwareUpdater.EndWarningInterface();
            await _endDeviceFirmwareUpdater.GetLastUpdateStatus();
        }
        catch (Exception e)
        {
            // In both cases the caught exception stays attached as the inner exception.
            if (e is FirmwareUpdateException fu)
            {
                throw new UIException(GetLocalizedMessageForError(fu), e);
            }
            throw new UIException(DefaultExceptionMessage, e);
        }
    }
}
