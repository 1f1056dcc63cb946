/*
 * Builds the fixed task queues for an end-device reflash and hands them out, doing some setup on
 * each call. The constructor gets each task once and puts the same instances into several queues.
 * The verification, button-wait and OTA-confirm tasks form the main sequence. The OTA-confirm task
 * alone forms the restart-after-warning sequence, and the flashing task alone forms the install
 * sequence. Every getter returns the same Queue object each time, and the service only walks it
 * with foreach, which leaves it intact. Per-call values such as the firmware file name or the
 * progress listener are written onto the shared task before the queue is returned.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice.ReflashTasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;

public class EndDeviceReflashStore
{
    private readonly Queue<ReflashTask> _reflashTasks;
    private readonly Queue<ReflashTask> _startOTAAfterWarningReflashTasks;
    private readonly Queue<ReflashTask> _installReflashTasks;

    private readonly EndDeviceFileVerification _fileVerificationReflashTask;
    private readonly EndDeviceFlashingIsProceeding _installReflashTask;
    private readonly EndDeviceEndWarningInterface _endWarningInterface;

    public Queue<ReflashTask> StartOTAAfterWarningReflashTasks => _startOTAAfterWarningReflashTasks;

    /// <summary>
    /// Stores the listener on the shared flashing task before returning its queue, so progress goes
    /// to the listener of the latest call and replaces any earlier one.
    /// </summary>
    public Queue<ReflashTask> InstallReflashTasks(IProgressListener listener)
    {
        _installReflashTask.SetListener(listener);
        return _installReflashTasks;
    }

    /// <summary>
    /// Writes the file name onto the shared verification task, which reads it only when executed,
    /// so a second call before execution overwrites it.
    /// </summary>
    public Queue<ReflashTask> ReflashTasks(string firmwareFile)
    {
        _fileVerificationReflashTask.FirmwareFile = firmwareFile;
        return _reflashTasks;
    }

    public EndDeviceEndWarningInterface EndWarningInterface => _endWarningInterface;

    public EndDeviceReflashStore(EndDeviceFileVerification fileVerification,
                                        EndDeviceWaitForButtonPress waitForButtonPress,
                                        EndDeviceOtaConfirmed otaConfirmed,
                                        EndDeviceEndWarningInterface endWarningInterface,
                                        EndDeviceFlashingIsProceeding flashingIsProceeding)
    {
        _fileVerificationReflashTask = fileVerification;
        _reflashTasks = new Queue<ReflashTask>(new ReflashTask[] { _fileVerificationReflashTask, waitForButtonPress, otaConfirmed });
        // The same otaConfirmed instance as in the main queue, so both sequences share its
        // updater.
        _startOTAAfterWarningReflashTasks = new Queue<ReflashTask>(new[] { otaConfirmed });

        _installReflashTask = flashingIsProceeding;
        _installReflashTasks = new Queue<ReflashTask>(new[] { _installReflashTask });
        _endWarningInterface = endWarningInterface;
    }
}
