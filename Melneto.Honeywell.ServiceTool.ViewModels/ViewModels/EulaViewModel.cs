/*
 * Screen for accepting the licence terms, which decides where to go next. If a database file
 * exists and the settings mark the database as initialized, it goes to login. Otherwise it goes to
 * the combox connection screen to run setup.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class EulaViewModel : ViewModelBase
    {
        private IMvxAsyncCommand _agreeTermsCommand;
        private readonly ISettingsStorageService _settingsStorageService;

        public IMvxAsyncCommand AgreeTermsCommand
        {
            get { return _agreeTermsCommand ?? (_agreeTermsCommand = new MvxAsyncCommand(AgreeTerms)); }
        }

        public EulaViewModel(ISettingsStorageService settingsStorageService)
        {
            _settingsStorageService = settingsStorageService;
            Title = GetLocalizedString("Title");
        }

        async Task AgreeTerms()
        {
            // Both checks must pass. A database file that is present but not flagged as
            // initialized is treated the same as having no database.
            if (Mvx.IoCProvider.Resolve<LockingDbConnectionManager>().IsDbFileExist() &&
                _settingsStorageService.DatabaseInitialized)
            {
                await _navigationService.Navigate<LoginViewModel>();
            }
            else
            {
                await _navigationService.Navigate<ConnectToComboxViewModel>();
            }
        }
    }
}
