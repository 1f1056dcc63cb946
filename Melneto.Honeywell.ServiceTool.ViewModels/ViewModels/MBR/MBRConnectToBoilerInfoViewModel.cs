/*
 * Shows a connect-to-boiler step whose Continue command checks the combox link, then the
 * end-device link. Only with both connected does it move to the end-device versions screen,
 * passing the operation context given to Prepare. The command is built lazily on first access and
 * then reused. No check is made here on the context ids.
 */
using System;
using System.ComponentModel;
using System.Text;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRConnectToBoilerInfoViewModel : OperationViewModel, INotifyPropertyChanged, IMvxViewModel<OperationContextRequestBy2>
    {
        private IMvxAsyncCommand _continueCommand;

        private readonly IComboxClient _comboxClient;
        private readonly IUserInteractionProvider _userInteractionProvider;


        /// <summary>
        /// The command is created on the first read of the property and cached in _continueCommand,
        /// so repeated reads by bindings share one command instance.
        /// </summary>
        public IMvxAsyncCommand ContinueCommand => _continueCommand ??= new MvxAsyncCommand(async () =>
        {
            if (!_comboxClient.ConnectionStatus.IsComboxConnected)
            {
                await _navigationService.Navigate<ConnectToComboxGeneralViewModel>();
                return;
            }

            // This is reached only when the combox is connected. A missing end device shows a
            // message and leaves the user here to retry.
            if (!_comboxClient.ConnectionStatus.IsEndDeviceConnected)
            {
                await _userInteractionProvider.MessageAsync(LocalizedStrings.GetString("NoEndDeviceConnectionCheckCable"));
                return;
            }

            await _navigationService.Navigate<MBREndDeviceVersionsViewModel, OperationContextRequestBy2>(OperationContext2);
        });

        public MBRConnectToBoilerInfoViewModel(IComboxClient comboxClient, IUserInteractionProvider userInteractionProvider)
        {
            _comboxClient = comboxClient;
            _userInteractionProvider = userInteractionProvider;

            Title = GetLocalizedString("Title");
        }

        /// <summary>
        /// Stores the context passed in navigation, and ContinueCommand forwards this same object
        /// unchanged.
        /// </summary>
        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }
    }
}
