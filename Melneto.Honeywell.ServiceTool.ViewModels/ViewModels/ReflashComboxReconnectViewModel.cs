/*
 * Handles the wait after a Combox reflash: it polls until the Combox reconnects, then asks the
 * firmware updater for the last update status. It navigates to the settings view on success, or to
 * the reflash error view on timeout or failure. Initialize runs this flow on the thread pool.
 * WaitForConnection waits 5 s, then polls up to 200 times every 3 s, and clears
 * ComboxReflashRunning however it ends.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using System;
using System.Threading.Tasks;
using LoggerProvider = Melneto.Honeywell.ServiceTool.Logger.Logger;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ReflashComboxReconnectViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only in the log message; it matches 200 polls × 3000 ms = 600000 ms.
        /// </summary>
        private const int ConnectingIntervalMiliseconds = 600000;
        private const int ConectionWaitIntervalMiliseconds = 3000;

        private readonly IComboxClient _comboxClient;
        private readonly IComboxPasswordService _passwordService;

        public ReflashComboxReconnectViewModel(IComboxClient comboxClient, IComboxPasswordService passwordService)
        {
            _comboxClient = comboxClient;
            _passwordService = passwordService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Awaited, so Initialize completes only after the whole reconnect flow, including
            // navigation.
            await Task.Run(() => ConnectToBoiler());
        }

        public override async Task Close()
        {
            // Closing leads to the settings view rather than back.
            await _navigationService.Navigate<SettingsViewModel>();
        }

        private async Task ConnectToBoiler()
        {
            var reconnected = await WaitForConnection();

            if (!reconnected)
            {
                await _navigationService.Navigate<ComboxReflashErrorViewModel>();
                return;
            }

            var lastUpdateStatus = await _comboxClient.CreateComboxFirmwareUpdater().GetLastUpdateStatus();
            if (!lastUpdateStatus.Success)
            {
                await _navigationService.Navigate<ComboxReflashErrorViewModel>();
            }
            else
            {
                await Close();
            }
        }

        private async Task<bool> WaitForConnection()
        {
            LoggerProvider.Log_FunctionStart();

            // Fixed pause before the first check, outside the 600000 ms budget.
            await Task.Delay(5000);

            const int IterationsCount = 200;

            var leftIterations = IterationsCount;

            LoggerProvider.Log_Action(this, $"Wait time left = {ConnectingIntervalMiliseconds}ms");  

            try
            {
                while (leftIterations > 0)
                {
                    LoggerProvider.Log_Action(this, $"Start checking connection.");

                    var comboxConnected = this._comboxClient.ConnectionStatus.IsComboxConnected;

                    LoggerProvider.Log_Action(this, $"Combox connected: {comboxConnected}");

                    if (comboxConnected)
                    {
                        break;
                    }

                    await Task.Delay(ConectionWaitIntervalMiliseconds);
                    // The counter drops only after a failed check and its delay, so a connection
                    // seen on any check exits with a nonzero count.
                    leftIterations--;

                    LoggerProvider.Log_Action(this, $"Wait time left = {leftIterations * ConectionWaitIntervalMiliseconds}ms");
                }
            }
            catch (Exception ex)
            {
                LoggerProvider.Log_Exception(ex);
                // An exception counts as not reconnected.
                return false;
            }
            finally
            {
                LoggerProvider.Log_FunctionEnd();
                // Cleared on success, timeout and exception alike.
                _comboxClient.ComboxReflashRunning = false;
            }

            // Zero means all 200 checks failed. Example: a connection found on the third check
            // leaves 198, so the result is true.
            return leftIterations != 0;
        }
    }
}
