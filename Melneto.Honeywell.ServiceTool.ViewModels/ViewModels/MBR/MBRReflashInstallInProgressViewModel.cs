/*
 * Screen shown while end-device firmware is being flashed. It acts as the progress listener passed
 * to EndDeviceReflashService. Initialize starts the flashing, and its outcome picks the next
 * screen: success, back to cable install on FirmwareUpdateException, or the failure screen on any
 * other exception.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRReflashInstallInProgressViewModel : OperationViewModel, IProgressListener, IMvxViewModel<OperationContextRequestBy2>
    {
        private int _progress;

        public event EventHandler ProgressChanged;

        public int Progress
        {
            get => _progress;
            set
            {
                if (_progress == value)
                    return;

                _progress = value;

                RaisePropertyChanged(() => Progress);

                // Fires after the property notification and only when the value actually changes.
                ProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // StartReflash is async void and not awaited, so Initialize completes while flashing
            // continues. Its errors are handled inside it.
            StartReflash();
        }

        public MBRReflashInstallInProgressViewModel()
        {
            Title = GetLocalizedString("Title");
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }
     
        private async void StartReflash() {
            try {
                var endDeviceReflashService = Mvx.IoCProvider.Resolve<EndDeviceReflashService>();
                await endDeviceReflashService.FlashingIsProceeding(this);
                await _navigationService.Navigate<MBRFirmwareUpdateSuccessfullViewModel,OperationContextRequestBy2>(OperationContext2);
            }
            catch (FirmwareUpdateException) {
                await _navigationService.Navigate<MBRProgrammingCableInstallViewModel,OperationContextRequestBy2>(OperationContext2);
            }
            catch (Exception) {
                await _navigationService.Navigate<MBRFirmwareUpdateFailedViewModel,OperationContextRequestBy2>(OperationContext2);
            }
        }
    }
}
