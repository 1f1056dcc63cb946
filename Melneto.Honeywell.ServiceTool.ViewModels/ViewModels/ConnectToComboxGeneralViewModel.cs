/*
 * Waiting page with an optional title that stays open until the combox reports a connection, then
 * closes itself. Initialize does not complete until that happens. It polls the connection status
 * every 3 seconds on a thread pool task.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ConnectToComboxGeneralViewModel : ViewModelBase, IMvxViewModel<ConnectToComboxGeneralViewModel.Parameter>
    {
        private readonly IComboxClient _comboxClient;

        public class Parameter
        {
            public string Title { get; set; }
        }

        public ConnectToComboxGeneralViewModel(IComboxClient comboxClient)
        {
            _comboxClient = comboxClient;
        }

        /// <summary>
        /// MvvmCross calls this parameterless Prepare before the typed one. The title is cleared
        /// first and then set from the parameter when one is passed.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            Title = null; // Reset the title
        }

        public void Prepare(Parameter param)
        {
            Title = param.Title;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await ConnectToBoiler();
        }

        private async Task ConnectToBoiler()
        {
            await Task.Run(async () =>
            {
                // Exits only when a connected status is read.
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

                await _navigationService.Close(this);
            });
        }
    }
}
