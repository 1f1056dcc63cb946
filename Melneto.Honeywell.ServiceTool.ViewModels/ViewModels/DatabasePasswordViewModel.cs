/*
 * Asks for the role password of the combox database and uses it to fetch the database
 * configuration before initial setup. Each Password change re-evaluates LoginCommand and hides any
 * earlier error. OnLogin stores the password on the client configuration and shows a loading
 * dialog while calling GetDatabaseConfiguration. It then either moves on to InitialSetupViewModel
 * with the returned configuration, or clears the password and reports the failure. OnSkip switches
 * the client to the default role and goes to initial setup without a configuration parameter.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using ComboxContracts = Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Providers = Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Services = Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class DatabasePasswordViewModel : ViewModelBase
    {
        private string _password;
        private IMvxAsyncCommand _loginCommand;
        private IMvxAsyncCommand _skipCommand;
        private string _errorMessage;
        private bool _isError;

        private readonly ComboxContracts.IComboxClient _comboxClient;
        private readonly Providers.IUserInteractionProvider _userInteractionProvider;

        public string Password
        {
            get { return _password; }
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                    return;

                _password = value;

                // Re-raising the cached command makes bound views re-query its non-empty-password
                // rule and update the enabled state.
                RaisePropertyChanged(() => LoginCommand);
                RaisePropertyChanged(() => Password);

                // Hide login error.
                IsError = false;
            }
        }

        public IMvxAsyncCommand LoginCommand
        {
            get
            {
                // Created once on first read. The canExecute lambda is the only gate the view
                // sees, so OnLogin repeats the check.
                _loginCommand = _loginCommand ??
                               new MvxAsyncCommand(OnLogin, () => !string.IsNullOrEmpty(Password));

                return _loginCommand;
            }
        }

        public IMvxAsyncCommand SkipCommand
        {
            get
            {
                _skipCommand = _skipCommand ??
                              new MvxAsyncCommand(OnSkip);

                return _skipCommand;
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                    return;

                _errorMessage = value;

                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        public bool IsError
        {
            get { return _isError; }
            set
            {
                if (_isError == value)
                    return;

                _isError = value;

                RaisePropertyChanged(() => IsError);
            }
        }

        public DatabasePasswordViewModel(ComboxContracts.IComboxClient comboxClient, Providers.IUserInteractionProvider userInteractionProvider)
        {
            _comboxClient = comboxClient;
            _userInteractionProvider = userInteractionProvider;

            // The message text is set once here; only IsError toggles whether it is shown.
            ErrorMessage = GetLocalizedString("InvalidPassword");
        }

        private async Task OnLogin()
        {
            if (string.IsNullOrEmpty(Password))
                return;

            // Both settings must be in place before GetDatabaseConfiguration, which runs with the
            // role and password set here.
            _comboxClient.Configuration.UseDefaultRole = false;
            _comboxClient.Configuration.SetRolePassword(Password);

            var loadDialog = await _userInteractionProvider.LoadingDialogAsync();

            var result = await _comboxClient.GetDatabaseConfiguration();

            // A null result is handled as a communication failure and a non-null one as a reply.
            // Both paths close the loading dialog before showing anything else.
            if (result != null)
            {
                loadDialog.Close();

                // Success needs both no error and a configuration value. A reply missing either
                // one is shown as an invalid password.
                if (!result.Error.HasValue && result.DatabaseConfiguration.HasValue)
                {
                    _comboxClient.Configuration.InitialConfigurationValue = result.DatabaseConfiguration.Value;

                    // Password checking starts only after a successful login;
                    // DatabaseProfilesViewModel unsubscribes it after a successful import.
                    Mvx.IoCProvider.Resolve<Services.IComboxPasswordService>().SubscribePasswordCheck();
                    await _navigationService.Navigate<InitialSetupViewModel, InitialSetupViewModel.Parameter>(
                        new InitialSetupViewModel.Parameter() { ConfigurationSelected = result.DatabaseConfiguration.Value });
                }
                else
                {
                    IsError = true;

                    // The cast selects the byte-array overload. Clearing keeps a rejected password
                    // from staying on the client configuration.
                    _comboxClient.Configuration.SetRolePassword((byte[])null);
                }
            }
            else
            {
                loadDialog.Close();

                _comboxClient.Configuration.SetRolePassword((byte[])null);

                await _userInteractionProvider.MessageAsync("An error occured while communicating with combox");
            }
        }

        private async Task OnSkip()
        {
            // Turns on the default role and drops any typed password, so the client no longer uses
            // a role password.
            _comboxClient.Configuration.UseDefaultRole = true;
            _comboxClient.Configuration.SetRolePassword((byte[])null);

            await _navigationService.Navigate<InitialSetupViewModel>();
        }
    }
}
