/*
 * Asks for the combox password and moves to the home page once the combox is authorized. Home is
 * reached either when a login with the entered password succeeds, or when the connection status
 * reports authorization. That status is checked on resume and watched through PropertyChanged
 * while the page is active. OnResume attaches the handler and OnPause detaches it, and each path
 * to home first registers the password-check handler.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ComboxLoginViewModel : ViewModelBase
    {
        private readonly IComboxPasswordService passwordService;
        private readonly IComboxClient comboxClient;
        private readonly IUserInteractionProvider userInteraction;

        private bool _isError;
        private string _password;

        private IMvxAsyncCommand _loginCommand;

        /// <summary>
        /// Set after a failed login and cleared whenever the password text changes.
        /// </summary>
        public bool IsError
        {
            get
            {
                return _isError;
            }
            set
            {
                if (_isError == value)
                    return;

                _isError = value;
                RaisePropertyChanged(nameof(IsError));
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (string.Equals(_password, value, System.StringComparison.Ordinal))
                    return;

                _password = value;
                RaisePropertyChanged(nameof(Password));
                // Typing a different password clears the previous error.
                IsError = false;
            }
        }

        public IMvxAsyncCommand LoginCommand => _loginCommand ?? (_loginCommand = new MvxAsyncCommand(PerformLogin));

        public ComboxLoginViewModel(
            IComboxPasswordService passwordService,
            IUserInteractionProvider userInteraction,
            IComboxClient comboxClient)
        {
            this.passwordService = passwordService;
            this.userInteraction = userInteraction;
            this.comboxClient = comboxClient;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // If the combox is already authorized on resume, the login is skipped and the app goes
            // straight on.
            if (comboxClient.ConnectionStatus.IsComboxAuthorized)
            {
                ContinueToApp();
            }

            // Attached on resume and detached in OnPause, so status changes are acted on only
            // while the page is showing.
            comboxClient.ConnectionStatus.PropertyChanged += ConnectionStatus_PropertyChanged;

        }

        private void ConnectionStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to changes of IsComboxAuthorized, and only when it has become true.
            if (e.PropertyName == nameof(comboxClient.ConnectionStatus.IsComboxAuthorized))
            {
                if (comboxClient.ConnectionStatus.IsComboxAuthorized)
                {
                    ContinueToApp();
                }
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            comboxClient.ConnectionStatus.PropertyChanged -= ConnectionStatus_PropertyChanged;
        }

        private async Task PerformLogin()
        {
            // The loading dialog stays open during the password request and is closed after either
            // outcome.
            IDialog dialog = await userInteraction.LoadingDialogAsync();
            // A false result sets IsError and leaves the typed password in place.
            if (await passwordService.SetNewPassword(Password))
            {
                await ContinueToApp();
            }
            else
            {
                IsError = true;
            }

            dialog?.Close();
        }

        private async Task ContinueToApp()
        {
            // register the password changed handler
            passwordService.SubscribePasswordCheck();
            // Home is reached only after the password check is subscribed.
            await _navigationService.Navigate<HomeViewModel>();
        }
    }
}
