/*
 * Screen asking the user to install the programming cable. InstallCommand checks the Combox
 * connection, starts the over-the-air reflash tasks and then opens the in-progress screen. Close
 * is overridden so that leaving ends the reflash warning interface and navigates to the end-device
 * versions screen.
 */
using System.ComponentModel;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRProgrammingCableInstallViewModel : OperationViewModel, INotifyPropertyChanged, IMvxViewModel<OperationContextRequestBy2>
    {
        private IMvxAsyncCommand _installCommand;
        private readonly IUserInteractionProvider _userInteraction;

        private readonly IComboxClient _comboxClient;
        private readonly EndDeviceReflashService _reflashService;

        public IMvxAsyncCommand InstallCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                _installCommand ??= new MvxAsyncCommand(
                    async () =>
                    {
                        try
                        {
                            var dialog = await _userInteraction.LoadingDialogAsync();
                            // The status is read once while the loading dialog is up. A false
                            // value becomes an exception so that the generic handler below shows
                            // the localized message.
                            var wasComboxReconnected = _comboxClient.ConnectionStatus.IsComboxConnected;
                            dialog.Close();

                            if (!wasComboxReconnected)
                            {
                                throw new Exception(LocalizedStrings.GetString("CannotEstablishComboxConnection"));
                            }

                            // Navigation happens only after the reflash tasks have started without
                            // throwing.
                            await _reflashService.StartOTAAfterWarningReflashTasks();
                            await _navigationService.Navigate<MBRReflashInstallInProgressViewModel, OperationContextRequestBy2>(OperationContext2);
                        }
                        catch (FirmwareUpdateException)
                        {
                            // Silence the exception
                        }
                        catch (Exception ex)
                        {
                            // Any other failure, including the missing connection, is shown to the
                            // user as a message.
                            await _userInteraction.MessageAsync(ex.Message);
                        }
                    }
                );

                return _installCommand;
            }
        }

        public MBRProgrammingCableInstallViewModel(
            IUserInteractionProvider userInteraction,
            IComboxClient comboxClient,
            EndDeviceReflashService reflashService
        )
        {
            _userInteraction = userInteraction;
            _comboxClient = comboxClient;
            _reflashService = reflashService;

            Title = GetLocalizedString("Title");
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        /// <summary>
        /// Replaces the default close: the warning interface is ended first, then the versions
        /// screen opens with the same context.
        /// </summary>
        public override async System.Threading.Tasks.Task Close() {
          await _reflashService.EndWarningInterface();
          await _navigationService.Navigate<MBREndDeviceVersionsViewModel,OperationContextRequestBy2>(OperationContext2); 
        }
    }
}
