/*
 * Exposes the combox firmware update steps as separate awaitable calls: last status, file upload
 * and verification, button wait and start.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    public interface IComboxFirmwareUpdater
    {
        Task<FirmwareUpdateStatus> GetLastUpdateStatus();
        Task UploadAndVerifyFirmwareFile(byte[] firmwareData);
        Task WaitForButtonPress();
        Task StartUpdate();
    }
}
