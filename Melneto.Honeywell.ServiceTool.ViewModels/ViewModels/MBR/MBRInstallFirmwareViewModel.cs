/*
 * Lets the user start a firmware reflash of an end device from a file picked earlier, then picks
 * the next page by how the reflash ended. Prepare stores the file path and the operation context
 * from the navigation parameter. InstallCommand passes that path to the reflash service resolved
 * from the container and forwards the same context on every navigation. Success leads to the
 * install-in-progress page, a FirmwareUpdateException leads to the programming-cable page, and any
 * other failure except ReflashEndsException is shown to the user as a message.
 */
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRInstallFirmwareViewModel : OperationViewModel, IMvxViewModel<MBRInstallFirmwareViewModel.Parameter>
    {
        private IMvxAsyncCommand _installCommand;
        private readonly IUserInteractionProvider _userInteraction;
        private string _firmwareFile;
        /// <summary>
        /// Gets the value of the command that moves to the previous page.
        /// </summary>
        private IMvxAsyncCommand _previousPageCommand;
        public IMvxAsyncCommand PreviousPageCommand
        {
            get => _previousPageCommand;
            private set => SetProperty(ref _previousPageCommand, value);
        }

        /// <summary>
        /// Built on first access and reused after that. Prepare must run first, because the reflash
        /// reads _firmwareFile and both navigations pass OperationContext2.
        /// </summary>
        public IMvxAsyncCommand InstallCommand => _installCommand ??= new MvxAsyncCommand(async () =>
        {
            try
            {
                await Mvx.IoCProvider.Resolve<EndDeviceReflashService>().Reflash(_firmwareFile);
                await _navigationService.Navigate<MBRReflashInstallInProgressViewModel, OperationContextRequestBy2>(OperationContext2);
            }
            catch (FirmwareUpdateException)
            {
                // A FirmwareUpdateException sends the user to the programming-cable page instead
                // of showing an error. A ReflashEndsException is swallowed, so the user stays on
                // this page with no message.
                await _navigationService.Navigate<MBRProgrammingCableInstallViewModel, OperationContextRequestBy2>(OperationContext2);
            }
            catch (ReflashEndsException)
            { }
            catch (Exception exp)
            {
                // Any other exception only shows its message and the page stays open, so the
                // install can be started again.
                await _userInteraction.MessageAsync(exp.Message);
            }
        });
        
        public string InstallButtonText => GetLocalizedString("InstallFirmware");

        public MBRInstallFirmwareViewModel(IUserInteractionProvider userInteraction)
        {
            _userInteraction = userInteraction;
            Title = GetLocalizedString("Title");
            // Going back closes this view model rather than navigating to a named page.
            PreviousPageCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Close(this);
            });
        }
        
        /// <summary>
        /// Navigation parameter that Prepare takes apart into the file path and the operation
        /// context.
        /// </summary>
        public class Parameter
        {
            public string FirmwareFile { get; set; }
            public string FirmwareVersion { get; set; }
            public OperationContextRequestBy2 Context { get; set; }
        }

        public void Prepare(Parameter param)
        {
            _firmwareFile = param.FirmwareFile;
            OperationContext2 = param.Context;
        }
    }
}
