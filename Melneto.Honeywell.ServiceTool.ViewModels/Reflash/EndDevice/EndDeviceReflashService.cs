using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;

/// <summary>
/// Runs the end-device reflash steps kept in EndDeviceReflashStore; each public entry point picks
/// one fixed task queue.
/// </summary>
public class EndDeviceReflashService : ReflashService
{
    protected readonly EndDeviceReflashStore _reflashStore;

    public EndDeviceReflashService(IUserInteractionProvider userInteractionProvider, EndDeviceReflashStore reflashStore) : base(userInteractionProvider)
    {
        _reflashStore = reflashStore;
    }

    /// <summary>
    /// Only a UIException is shown to the user as a message here; any other exception reaches the
    /// caller.
    /// </summary>
    public async Task EndWarningInterface()
    {
        try
        {
            await _reflashStore.EndWarningInterface.Execute();
        }
        catch (UIException e)
        {
            await _userInteractionProvider.MessageAsync(e.Message);
        }
    }
    
    /// <summary>
    /// Sets the firmware file on the verification task first, then runs verification, button wait
    /// and OTA start in that order.
    /// </summary>
    public async Task Reflash(string firmwareFile)
    {
        await InternReflash(_reflashStore.ReflashTasks(firmwareFile));
    }

    public async Task StartOTAAfterWarningReflashTasks()
    {
        await InternReflash(_reflashStore.StartOTAAfterWarningReflashTasks);
    }

    public async Task FlashingIsProceeding(IProgressListener listener)
    {
        await InternReflash(_reflashStore.InstallReflashTasks(listener));
    }

    /// <summary>
    /// foreach does not dequeue, so a queue keeps its tasks and can run again on the next call. The
    /// first task that throws stops the rest, and every caught exception is rethrown unchanged.
    /// </summary>
    private async Task InternReflash(Queue<ReflashTask> tasks)
    {
        try
        {
            foreach (var task in tasks)
            {
                await task.Execute();
            }
        }
        catch (FirmwareUpdateException)
        {
            //It is the ComboxClient task to report a FirmwareUpdateException. This exception helps to stop the
            //not successful refash  at any time.
            throw;
        }
        catch (ReflashEndsException)
        {
            // Cancel reflash if user confirmation is not given, see EndDeviceFileVerification Exception (just rethrow)
            throw;
        }
        catch (ComboxLostConnectionException)
        {
            // The connection to the combox is lost, break the procedure and leave the Dialog. It can not reported to the GUI.
            throw;
        }
        catch (UIException)
        {
            // UIExceptions must reported directly to the Dialog and refresh the GUI.
            throw;
        }
    }
}
