/*
 * Runs the first database setup and reports progress through ProcessMessage. The configuration id
 * comes from Prepare and defaults to 0. Initialize decrypts and initializes the database for that
 * configuration, saves the id and the initialized flag, restores user data if an upgrade is
 * pending, announces the current language and navigates home. Progress text comes from the data
 * service's InitProcessChanged event, which is subscribed in the constructor and removed in
 * OnPause. Any failure in the database step goes to the try-again screen with the exception
 * message.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class InitialSetupViewModel : ViewModelBase, IMvxViewModel<InitialSetupViewModel.Parameter>
    {
        string _processMessage;

        private readonly IInitializeDataService _initializeDataService;
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly IUserDataImportExportService _userDataImportExportService;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Stays 0 when MvvmCross uses the parameterless Prepare.
        /// </summary>
        int _configurationSelected;

        public string ProcessMessage
        {
            get => _processMessage;
            private set => SetProperty(ref _processMessage, value);
        }
        public InitialSetupViewModel(
            IInitializeDataService initializeDataService
            , ISettingsStorageService settingsStorageService
            , IUserDataImportExportService userDataImportExportService
            , IUserInteractionProvider userInteractionProvider, 
            IMvxMessenger messenger)
        {
            _initializeDataService = initializeDataService;
            _settingsStorageService = settingsStorageService;
            _userDataImportExportService = userDataImportExportService;
            _userInteractionProvider = userInteractionProvider;
            _messenger = messenger;

            // Removed in OnPause and not added again, so after a pause this instance no longer
            // receives progress updates.
            _initializeDataService.InitProcessChanged += ChangeProcessMessage;

            ProcessMessage = string.Empty;
        }

        void ChangeProcessMessage(object sender, InitializeDataEventArgs e)
        {
            // The event carries a resource key, which is turned into display text here.
            ProcessMessage = GetLocalizedString(e.LocalizedMessageKey);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _initializeDataService.InitProcessChanged -= ChangeProcessMessage;
        }

        public override void Prepare()
        {
            base.Prepare();
            _configurationSelected = 0;
        }

        public void Prepare(Parameter param)
        {
            _configurationSelected = param.ConfigurationSelected;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            ProcessMessage = GetLocalizedString("StartingSetup");

            //we have to give the ui some time to change the screen
            await Task.Delay(200);

            try
            {
                // The settings are written only after this call succeeds, so a failure leaves
                // DatabaseInitialized unchanged, and that flag is what EulaViewModel checks.
                await _initializeDataService.DecryptAndInitializeDatabase(_configurationSelected);
                _settingsStorageService.DatabaseConfigurationId = _configurationSelected;
                _settingsStorageService.DatabaseInitialized = true;
            }
            catch (Exception ex)
            {
                // Returning here means that on failure neither the upgrade step nor the navigation
                // home runs.
                await SomethingWentWrong(ex);
                return;
            }

            ProcessMessage = GetLocalizedString("SetupSuccessful");

            // Keeps the success message on screen for half a second.
            await Task.Delay(500);

            // An upgrade in progress means user data exported earlier must be imported from the
            // stored file path into the new database.
            if (_settingsStorageService.DatabaseUpgradeInProgress)
            {
                ProcessMessage = GetLocalizedString("RestoringUserData");
                var importResult = await _userDataImportExportService.PerformImport(_settingsStorageService.DatabaseUpgradeUserFilePath);
                // The database version is updated whatever the import result was.
                _initializeDataService.UpdateDbVersion();
                await Task.Delay(500);
                // Each listed result shows one message. Any other result shows nothing.
                switch (importResult)
                {
                    case ImportResult.Success:
                        await _userInteractionProvider.MessageAsync(GetLocalizedString("UpdateSucessfull"));
                        break;
                    case ImportResult.DatabaseNotCompatible:
                        // The localized text is a format string, and the user file path is placed
                        // into it.
                        await _userInteractionProvider.MessageAsync(string.Format(GetLocalizedString("DatabaseIsNotCompatible_Android"), _settingsStorageService.DatabaseUpgradeUserFilePath));
                        break;
                    case ImportResult.FileNotValid:
                        await _userInteractionProvider.MessageAsync(GetLocalizedString("FileNotValid"));
                        break;
                    case ImportResult.ImportFailed:
                        await _userInteractionProvider.MessageAsync(GetLocalizedString("ImportFailed"));
                        break;
                }

                // Both upgrade settings are cleared after any import result, so the import is not
                // attempted again on the next setup.
                _settingsStorageService.DatabaseUpgradeInProgress = false;
                _settingsStorageService.DatabaseUpgradeUserFilePath = "";
            }

            _messenger.Publish(new LanguageChangedMessage(this, _settingsStorageService.CurrentLanguage), false);

            await _navigationService.Navigate<HomeViewModel>();
        }

        async Task SomethingWentWrong(Exception ex)
        {
            // Only the exception's Message is passed on to the try-again screen.
            var param = new InitialSetupTryAgainViewModel.Parameter()
            {
                ErrorMessage = ex.Message
            };
            await _navigationService.Navigate<InitialSetupTryAgainViewModel, InitialSetupTryAgainViewModel.Parameter>(param);

        }

        public class Parameter
        {
            public int ConfigurationSelected { get; set; }
        }

    }
}
