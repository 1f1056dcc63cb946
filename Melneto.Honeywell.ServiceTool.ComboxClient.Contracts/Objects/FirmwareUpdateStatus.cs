/*
 * Immutable result of a firmware update step: a success flag and, separately, an optional error
 * code.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class FirmwareUpdateStatus
    {
        public bool Success { get; }
        public FirmwareUpdateError? Error { get; }

        public FirmwareUpdateStatus(bool success, FirmwareUpdateError? error)
        {
            Success = success;
            Error = error;
        }
    }
}
