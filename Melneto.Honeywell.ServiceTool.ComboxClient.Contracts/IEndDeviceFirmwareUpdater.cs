/*
 * Contract for updating end device firmware. It has the same steps as the combox updater, plus a
 * progress event and extra calls for ending a warning state and for the flashing phase.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    public class EndDeviceFirmwareUpdateProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Progress is fixed when the object is created, so handlers receive read-only event args.
        /// </summary>
        public EndDeviceFirmwareUpdateProgressChangedEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; }
    }

    public interface IEndDeviceFirmwareUpdater
    {
        event EventHandler<EndDeviceFirmwareUpdateProgressChangedEventArgs> EndDeviceFirmwareUpdateProgressChanged;

        Task<FirmwareUpdateStatus> GetLastUpdateStatus();
        Task EndWarningInterface();
        Task UploadAndVerifyFirmwareFile(byte[] firmwareData);
        Task WaitForButtonPress();
        Task StartUpdate();
        Task FlashingIsProceeding();
    }
}
