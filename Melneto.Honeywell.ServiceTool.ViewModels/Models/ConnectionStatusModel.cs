/*
 * Keeps a view-facing copy of the combox client's connection state: whether the end device is
 * connected, whether the combox is connected, and a localized status message. It also offers a
 * command that opens the matching reconnect screen. The constructor copies the current state once.
 * After that, the values only follow the client while OnConnectionChanged is attached through
 * RegisterConnectionChangedEvent. While it is attached, the status object's event holds a
 * reference to this model until DeregisterConnectionChangedEvent removes it. ErrorScreenTitle is
 * not set in this class and is passed on as the title of either reconnect screen.
 */
using System;
using System.ComponentModel;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.Logger;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ConnectionStatusModel : MvxViewModel, INotifyPropertyChanged
    {
        private bool _isConnected;
        private bool _isComboxConnected;
        private string _connectionStatusMessage;
        private string _errorScreenTitle;
        private readonly IComboxClient _comboxClient;

        public bool IsConnected
        {
            get { return _isConnected; }
            private set
            {
                _isConnected = value;
                RaisePropertyChanged(nameof(IsConnected));
            }
        }

        public bool IsComboxConnected
        {
            get { return _isComboxConnected; }
            private set
            {
                _isComboxConnected = value;
                RaisePropertyChanged(nameof(IsComboxConnected));
            }
        }

        public string ConnectionStatusMessage
        {
            get { return _connectionStatusMessage; }
            private set
            {
                // The ordinal check skips the notification when the message text is unchanged,
                // unlike the two bool setters above, which raise PropertyChanged on every
                // assignment.
                if (String.Equals(_connectionStatusMessage, value, StringComparison.Ordinal))
                    return;

                _connectionStatusMessage = value;
                RaisePropertyChanged(nameof(ConnectionStatusMessage));
            }
        }

        public IMvxAsyncCommand ReconnectToComboxCommand { get; }

        /// <summary>
        /// The backing field starts as null, so the reconnect screens get a null Title until this
        /// is assigned.
        /// </summary>
        internal string ErrorScreenTitle
        {
            get { return _errorScreenTitle; }
            set
            {
                if (String.Equals(_errorScreenTitle, value, StringComparison.Ordinal))
                    return;

                _errorScreenTitle = value;
                RaisePropertyChanged(nameof(ErrorScreenTitle));
            }
        }

        public ConnectionStatusModel(OperationViewModel parentViewModel, IComboxClient comboxClient, IMvxNavigationService navigationService)
        {
            _comboxClient = comboxClient;

            Logger.Logger.Log_Action(this, "ConnectionStatusModel instantiated.");
            Logger.Logger.Log_Action(this, "Connection type: " + _comboxClient.ConnectionStatus.ConnectionType);

            // The state is seeded before any subscription exists, so the view has values even if
            // RegisterConnectionChangedEvent is never called.
            IsConnected = _comboxClient.ConnectionStatus.IsEndDeviceConnected;
            IsComboxConnected = _comboxClient.ConnectionStatus.IsComboxConnected;
            HandleNewConnectionStatus();

            // The command does nothing when the end device is connected. Otherwise it reads the
            // live combox flag rather than the cached IsComboxConnected. A disconnected combox
            // leads to the combox connection screen; a connected combox with a disconnected end
            // device leads to the end-device screen.
            ReconnectToComboxCommand = new MvxAsyncCommand(async () =>
            {
                if (IsConnected == false)
                {
                    if (_comboxClient.ConnectionStatus.IsComboxConnected == false)
                    {
                        var parameter = new ConnectToComboxGeneralViewModel.Parameter { Title = ErrorScreenTitle };
                        await navigationService.Navigate<ConnectToComboxGeneralViewModel, ConnectToComboxGeneralViewModel.Parameter>(parameter);
                    }
                    else
                    {
                        // parentViewModel is captured by the lambda, so OperationContext2 is read
                        // when the command runs, not when the model is built.
                        var parameter = new ConnectToEndDeviceGeneralViewModel.Parameter { Title = ErrorScreenTitle, Context = parentViewModel.OperationContext2 };
                        await navigationService.Navigate<ConnectToEndDeviceGeneralViewModel, ConnectToEndDeviceGeneralViewModel.Parameter>(parameter);
                    }
                }
            });
        }

        private void OnConnectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields only "ConnectionType", so only notifications for that property refresh
            // the state; changes reported under any other property name are ignored.
            if (e.PropertyName == nameof(_comboxClient.ConnectionStatus.ConnectionType))
            {
                IsConnected = _comboxClient.ConnectionStatus.IsEndDeviceConnected;
                IsComboxConnected = _comboxClient.ConnectionStatus.IsComboxConnected;
                HandleNewConnectionStatus();
            }
        }

        public void RegisterConnectionChangedEvent()
        {
            Logger.Logger.Log_Action(this, "Registering connection changed event");
            // Each call adds another handler, so registering twice without deregistering runs
            // OnConnectionChanged twice per change.
            _comboxClient.ConnectionStatus.PropertyChanged += OnConnectionChanged;
        }

        public void DeregisterConnectionChangedEvent()
        {
            Logger.Logger.Log_Action(this, "Deregistering connection changed event");
            _comboxClient.ConnectionStatus.PropertyChanged -= OnConnectionChanged;
        }

        /// <summary>
        /// The checks run in order and read the live status, so with both combox and end device
        /// down the message is ComboxConnectionFailed; Connected is shown only when both flags are
        /// true.
        /// </summary>
        private void HandleNewConnectionStatus()
        {
            if (_comboxClient.ConnectionStatus.IsComboxConnected == false)
            {
                ConnectionStatusMessage = LocalizedStrings.GetString("ComboxConnectionFailed");
                return;
            }

            if (_comboxClient.ConnectionStatus.IsEndDeviceConnected == false)
            {
                ConnectionStatusMessage = LocalizedStrings.GetString("EndDeviceConnectionFailed");
                return;
            }

            ConnectionStatusMessage = LocalizedStrings.GetString("Connected");
        }
    }
}
