/*
 * Checks a candidate password with the combox client and stores it as the role password only when
 * the check passes. It also reacts to the client's unauthorized-combox event by showing the login
 * view model with the back stack cleared. Callers turn this reaction on and off with
 * SubscribePasswordCheck and UnsubscribePasswordCheck. The handler detaches itself when it fires,
 * so it must be subscribed again to react to a later detection.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public class ComboxPasswordService : IComboxPasswordService
    {
        private IComboxClient comboxClient;
        public ComboxPasswordService(IComboxClient comboxClient)
        {
            this.comboxClient = comboxClient;
        }
        public async Task<bool> SetNewPassword(string password)
        {
            // The check result is returned unchanged; the configuration is written only when it is
            // true.
            var passwordCorrect = await comboxClient.CheckComboxPassword(password);
            if (passwordCorrect)
            {
                comboxClient.Configuration.SetRolePassword(password);
            }
            return passwordCorrect;
        }
        public void SubscribePasswordCheck()
        {
            // Removing before adding keeps the handler registered once, even if this is called
            // repeatedly.
            comboxClient.UnauthorizedComboxDetected -= Client_InvalidComboxPassword;
            comboxClient.UnauthorizedComboxDetected += Client_InvalidComboxPassword;            
        }
        public void UnsubscribePasswordCheck()
        {
            comboxClient.UnauthorizedComboxDetected -= Client_InvalidComboxPassword;
        }
        private void Client_InvalidComboxPassword(object sender, EventArgs e)
        {
            // Detaching first means a burst of events opens the login view only once.
            comboxClient.UnauthorizedComboxDetected -= Client_InvalidComboxPassword;

            var dispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();
            dispatcher.ShowViewModel(new MvxViewModelRequest
            {
                ViewModelType = typeof(ComboxLoginViewModel),
                PresentationValues = new Dictionary<string, string>
                {
                    { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack }
                }
            });
        }
    }
}
