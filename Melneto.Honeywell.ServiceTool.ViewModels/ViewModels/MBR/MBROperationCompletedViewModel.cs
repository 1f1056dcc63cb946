/*
 * Final page of an MBR operation. Finishing marks the operation's log as finished in the service
 * report storage and then closes the page. Prepare must supply the context whose report id and
 * operation type id locate that log.
 */
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBROperationCompletedViewModel: OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
    {
        public IMvxAsyncCommand FinishCommand { get; }

        public MBROperationCompletedViewModel()
        {
            Title = GetLocalizedString("Title");
            FinishCommand = new MvxAsyncCommand(OnFinish);
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        /// <summary>
        /// Reads the log and sets Finished, then writes it back through InsertOrUpdateOperationLog
        /// before Close, so the flag is stored before the page goes away.
        /// </summary>
        private async Task OnFinish()
        {
            var operationLog = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);
            operationLog.Finished = true;
            DomainStorage.ServiceReports.InsertOrUpdateOperationLog(operationLog);
            await Close();
        }
    }
}
