/*
 * Progress screen that runs the end-device flash as soon as it initializes. It passes itself to
 * FlashingIsProceeding as the IProgressListener. On success it marks the operation log Finished
 * and opens the success screen. A FirmwareUpdateException returns to the programming cable screen,
 * and any other exception is logged before the failure screen opens.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate
{
    public class ReflashInstallInProgressViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>, IProgressListener
    {
        private int _progress;
        public int Progress
        {
            get { return _progress; }
            // An unchanged value raises nothing; a new value raises PropertyChanged for binding
            // and then ProgressChanged for listeners.
            set
            {
                if (_progress == value)
                    return;
                _progress = value;
                RaisePropertyChanged(() => Progress);
                ProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ProgressChanged;

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Initialize awaits the entire flash and the navigation that follows, so it completes
            // only after one of the three screens has been requested.
            await StartReflash();
        }

        private async Task StartReflash()
        {
            try
            {
                await Mvx.IoCProvider.Resolve<EndDeviceReflashService>().FlashingIsProceeding(this);

                // Finds the record by report id and operation type id, the same lookup the install
                // screen uses when recording the version.
                var operationLog = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);
                operationLog.Finished = true;
                DomainStorage.ServiceReports.InsertOrUpdateOperationLog(operationLog);

                await _navigationService.Navigate<FirmwareUpdateSuccessfullViewModel, OperationContextRequestBy2>(OperationContext2);
            }
            catch(FirmwareUpdateException)
            {
                // Returns to the cable screen with the same context, from which InstallCommand can
                // start the OTA tasks again.
                await _navigationService.Navigate<ProgrammingCableInstallViewModel, OperationContextRequestBy2>(OperationContext2);
            }
            catch(Exception ex)
            {
                Logger.Logger.Log_Exception(ex);
                await _navigationService.Navigate<FirmwareUpdateFailedViewModel, OperationContextRequestBy2>(OperationContext2);
            }
        }
    }
}
