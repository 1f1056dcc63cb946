/*
 * Screen shown when a firmware install needs the programming cable. InstallCommand checks that the
 * Combox is connected, starts the OTA tasks that follow the warning, and then opens the
 * in-progress screen. CloseCommand ends the warning interface before the view model closes.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate
{
    public class ProgrammingCableInstallViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
    {
        private IMvxAsyncCommand _closeCommand;
        private IMvxAsyncCommand _installCommand;
        private readonly IUserInteractionProvider _userInteraction;
        private readonly IComboxClient _comboxClient;
        private readonly EndDeviceReflashService _reflashService;

        public IMvxAsyncCommand InstallCommand
        {
            get
            {
                _installCommand = _installCommand ?? new MvxAsyncCommand(
                                      async () =>
                                          {
                                              // A FirmwareUpdateException is caught and ignored,
                                              // leaving the user on this screen; any other
                                              // exception is shown as a message.
                                              try
                                              {
                                                  // The loading dialog covers only the connection
                                                  // check and is closed before the reflash tasks
                                                  // start.
                                                  var progressDialog = await _userInteraction.LoadingDialogAsync();
                                                  var isConnected = _comboxClient.ConnectionStatus.IsComboxConnected;
                                                  progressDialog.Close();

                                                  if(!isConnected)
                                                      throw new Exception(LocalizedStrings.GetString("CannotEstablishComboxConnection"));

                                                  await _reflashService.StartOTAAfterWarningReflashTasks();
                                                  // Navigation happens only after the OTA tasks have
                                                  // completed.
                                                  await _navigationService.Navigate<ReflashInstallInProgressViewModel, OperationContextRequestBy2>(OperationContext2);
                                              }
                                              catch(FirmwareUpdateException)
                                              {
                                              }
                                              catch(Exception ex)
                                              {
                                                  await _userInteraction.MessageAsync(ex.Message);
                                              }
                                          });
                return _installCommand;
            }
        }

        public IMvxAsyncCommand CloseCommand
        {
            get { return _closeCommand; }
            private set
            {
                if (Equals(_closeCommand, value))
                    return;
                _closeCommand = value;
                RaisePropertyChanged(() => CloseCommand);
            }
        }

        public ProgrammingCableInstallViewModel(IUserInteractionProvider userInteraction, IComboxClient comboxClient, EndDeviceReflashService reflashService)
        {
            _userInteraction = userInteraction;
            _comboxClient = comboxClient;
            _reflashService = reflashService;

            Title = GetLocalizedString("Title");

            // Assigned once here through the private setter, which raises PropertyChanged for
            // binding.
            CloseCommand = new MvxAsyncCommand(Close);
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        /// <summary>
        /// EndWarningInterface runs under a loading dialog and completes before base.Close.
        /// </summary>
        public override async Task Close()
        {
            var dialog = await _userInteraction.LoadingDialogAsync();
            await _reflashService.EndWarningInterface();
            dialog.Close();

            await base.Close();
        }
    }
}
