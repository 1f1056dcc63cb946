/*
 * Error screen shown after a failed initial setup. MvvmCross calls Prepare with the error message
 * before Initialize, which writes that message to the log. The try-again command navigates back to
 * ConnectToComboxViewModel to restart setup.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class InitialSetupTryAgainViewModel : ViewModelBase, IMvxViewModel<InitialSetupTryAgainViewModel.Parameter>
    {
        IMvxAsyncCommand _tryOnceAgainCommand;
        string _errorMessage;

        public IMvxAsyncCommand TryOnceAgainCommand
        {
            get
            {
                _tryOnceAgainCommand = _tryOnceAgainCommand ??
                    new MvxAsyncCommand(async ()=> await _navigationService.Navigate<ConnectToComboxViewModel>());
                return _tryOnceAgainCommand;
            }
        }

        public void Prepare(Parameter param)
        {
            _errorMessage = param.ErrorMessage;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The message is only logged here and is not exposed to the view.
            Logger.Logger.Log_Action(this, "An error occured: " + _errorMessage);
        }

        public class Parameter
        {
            public string ErrorMessage { get; set; }
        }
    }

}
