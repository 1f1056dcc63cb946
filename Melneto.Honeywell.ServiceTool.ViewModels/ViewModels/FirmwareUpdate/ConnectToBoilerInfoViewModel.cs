/*
 * Checks that the combox and the end device are both connected before the firmware update moves
 * on. The operation context comes in through Prepare, and Initialize rejects a context whose
 * report id or operation type id is -1. ContinueCommand then picks the next step. It sends the
 * user to the combox connection page if the combox is offline, shows a cable message if only the
 * end device is offline, and otherwise opens the end device versions page with the same context.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate
{
    public class ConnectToBoilerInfoViewModel : OperationViewModel, IMvxViewModel<OperationContextRequestBy2>
    {
        private IMvxAsyncCommand _continueCommand;
        private readonly IComboxClient _comboxClient;
        private readonly IUserInteractionProvider _userInteractionProvider;

        /// <summary>
        /// The command is built on first access and cached, so every binding shares one instance.
        /// Each early return leaves the user on this page; only the final navigation moves the flow
        /// forward.
        /// </summary>
        public IMvxAsyncCommand ContinueCommand => _continueCommand ?? (_continueCommand = new MvxAsyncCommand(async () =>
        {
            if (!_comboxClient.ConnectionStatus.IsComboxConnected)
            {
                ConnectToComboxGeneralViewModel.Parameter param = new ConnectToComboxGeneralViewModel.Parameter()
                {
                    Title = LocalizedStrings.GetString("FirmwareUpdateTitle"),
                };

                await _navigationService.Navigate<ConnectToComboxGeneralViewModel, ConnectToComboxGeneralViewModel.Parameter>(param);
                return;
            }

            if (!_comboxClient.ConnectionStatus.IsEndDeviceConnected)
            {
                await _userInteractionProvider.MessageAsync(LocalizedStrings.GetString("NoEndDeviceConnectionCheckCable"));
                return;
            }

            // OperationContext2 is forwarded unchanged, so the next page gets the same report and
            // operation type ids that were checked in Initialize.
            await _navigationService.Navigate<EndDeviceVersionsViewModel, OperationContextRequestBy2>(OperationContext2);
        }));

        public ConnectToBoilerInfoViewModel(IComboxClient comboxClient, IUserInteractionProvider userInteractionProvider)
        {
            _comboxClient = comboxClient;
            _userInteractionProvider = userInteractionProvider;

            Title = GetLocalizedString(nameof(Title));
        }

        public void Prepare(OperationContextRequestBy2 parameter)
        {
            // MvvmCross calls Prepare before Initialize, so the context is already set when the
            // checks below read it.
            OperationContext2 = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // -1 marks an unset id. A context without a report or operation type stops
            // initialization with an exception.
            if (OperationContext2.ReportId == -1)
            {
                throw new ArgumentException(nameof(OperationContext2.ReportId));
            }

            if (OperationContext2.OperationTypeId == -1)
            {
                throw new ArgumentException(nameof(OperationContext2.OperationTypeId));
            }
        }
    }
}
