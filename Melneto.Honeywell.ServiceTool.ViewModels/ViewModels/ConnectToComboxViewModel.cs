/*
 * Start-up page that prepares local data and the combox licence, then waits for the combox
 * connection before moving to the set-password page. Initialize runs these steps in order, so the
 * licence file is set on the client configuration before polling starts. Polling runs on a thread
 * pool task every 3 seconds.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ConnectToComboxViewModel : ViewModelBase
    {
        private readonly IComboxClient _comboxClient;

        public ConnectToComboxViewModel(IComboxClient comboxClient)
        {
            _comboxClient = comboxClient;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await InitDataArchive();
            await ConnectToBoiler();
        }

        /// <summary>
        /// Services are resolved from the IoC container at call time. The data archive is
        /// initialized before the licence file is fetched.
        /// </summary>
        private async Task InitDataArchive()
        {
            var initializeDataService = Mvx.IoCProvider.Resolve<IInitializeDataService>();
            await initializeDataService.InitializeDataArchive();

            var licenseService = Mvx.IoCProvider.Resolve<ILicenseService>();
            byte[] licenseFile = await licenseService.GetLicenseFile();

            var comboxclient = Mvx.IoCProvider.Resolve<IComboxClient>();
            // The licence bytes are passed to the client configuration as returned.
            comboxclient.Configuration.SetLicenceFile(licenseFile);
           
        }

        private async Task ConnectToBoiler()
        {
            await Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        if (_comboxClient.ConnectionStatus.IsComboxConnected)
                            break;
                    }
                    catch { }

                    await Task.Delay(3000); // Check the connection each 3 seconds
                }
                // Reached only after a connected status is seen.
                await _navigationService.Navigate<SetPasswordViewModel>();
            });
        }
    }
}
