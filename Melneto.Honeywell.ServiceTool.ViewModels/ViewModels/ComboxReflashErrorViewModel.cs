/*
 * Error page shown after a failed combox reflash, offering to close or to try again. Both choices
 * lead to the settings page. Trying again first sets the static flag
 * SettingsViewModel.StartReflashAfterInit.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ComboxReflashErrorViewModel : ViewModelBase
    {
        private IMvxAsyncCommand _closeCommand;

        private IMvxCommand _openManualCommand;

        private IMvxAsyncCommand _reflashAgainCommand;

        public IMvxAsyncCommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(Close));

        public IMvxCommand OpenManualCommand => _openManualCommand ?? (_openManualCommand = new MvxCommand(() =>
        {
        }));

        public IMvxAsyncCommand ReflashAgainCommand => _reflashAgainCommand ?? (_reflashAgainCommand = new MvxAsyncCommand(async () =>
        {
            // The flag is static, so it stays set when the new settings page instance is created.
            SettingsViewModel.StartReflashAfterInit = true;
            await Close();
        }));

        public ComboxReflashErrorViewModel()
        {
            Title = GetLocalizedString("Title");
        }

        /// <summary>
        /// Navigates forward to settings instead of closing. Both CloseCommand and the retry
        /// command end here.
        /// </summary>
        public override async Task Close()
        {
            // back to launcher... cannot back do previous
            await _navigationService.Navigate<SettingsViewModel>();
        }
    }
}
