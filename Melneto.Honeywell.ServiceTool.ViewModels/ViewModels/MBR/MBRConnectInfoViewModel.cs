/*
 * Gates the continuation of an operation on connection state. On Continue, the combox link is
 * checked first and then the end-device link. Only when both are up does it navigate to the
 * navigation section, passing on the operation context stored by Prepare. Initialize rejects a
 * context whose ReportId or OperationTypeId is -1.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRConnectInfoViewModel : OperationViewModel, INotifyPropertyChanged, IMvxViewModel<OperationContextRequestBy2>
    {
        private readonly IComboxClient _comboxClient;
        private readonly IUserInteractionProvider _userInteractionProvider;
        public IMvxAsyncCommand ContinueCommand { get; }

        public MBRConnectInfoViewModel(IComboxClient comboxClient, IUserInteractionProvider userInteractionProvider)
        {
            _comboxClient = comboxClient;
            _userInteractionProvider = userInteractionProvider;

            Title = GetLocalizedString("Title");

            ContinueCommand = new MvxAsyncCommand(OnContinue);
        }

        private async Task OnContinue()
        {
            // The combox check comes first, so with no combox link the end-device status is never
            // consulted and the user is sent to the combox connection screen instead.
            if (!_comboxClient.ConnectionStatus.IsComboxConnected)
            {
                await _navigationService.Navigate<ConnectToComboxGeneralViewModel>();
                return;
            }

            if (!_comboxClient.ConnectionStatus.IsEndDeviceConnected)
            {
                // The user stays on this screen after the message and can reconnect the cable and
                // press Continue again.
                await _userInteractionProvider.MessageAsync(LocalizedStrings.GetString("NoEndDeviceConnectionCheckCable"));
                return;
            }
             
            await _navigationService.Navigate<NavigationSectionViewModel, OperationContextRequestBy2>(OperationContext2);
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the context stored here is the one
        /// Initialize validates and OnContinue forwards.
        /// </summary>
        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // A -1 in either id marks an unset context. Throwing here fails initialization instead
            // of letting Continue forward an incomplete context.
            if (OperationContext2.ReportId == -1)
            {
                throw new ArgumentException("ReportId");
            }
            
            if (OperationContext2.OperationTypeId == -1)
            {
                throw new ArgumentException("OperationTypeId");
            }
        }
    }
}
