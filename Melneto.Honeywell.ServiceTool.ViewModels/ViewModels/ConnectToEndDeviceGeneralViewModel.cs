/*
 * Operation page that shows a caller-given title and keeps the operation context passed in by
 * navigation. Initialize rejects a context whose BoilerId is -1, and Close closes this page.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ConnectToEndDeviceGeneralViewModel : OperationViewModel, IMvxViewModel<ConnectToEndDeviceGeneralViewModel.Parameter>
    {
        public class Parameter
        {
            public string Title { get; set; }
            public OperationContextRequestBy2 Context { get; set; }
        }

        public ConnectToEndDeviceGeneralViewModel()
        {
        }

        /// <summary>
        /// Called before Initialize, so OperationContext2 is set by the time Initialize reads its
        /// BoilerId.
        /// </summary>
        public void Prepare(Parameter param)
        {
            Title = param.Title;
            OperationContext2 = param.Context;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // -1 marks an unset boiler; any other id is accepted.
            if (OperationContext2.BoilerId == -1)
            {
                throw new System.ArgumentException("BoilerId");
            }
        }

        public override async Task Close()
        {
            await _navigationService.Close(this);
        }
    }
}
