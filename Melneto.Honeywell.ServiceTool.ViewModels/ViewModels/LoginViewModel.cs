/*
 * Handles the app's login screen and the routing that follows it. Initialize shows a loading
 * dialog while it makes sure a license file exists, initializing the data archive first if needed,
 * and hands the license to the Combox client configuration. PerformLogin checks the entered
 * password against the stored database password, unlocks and migrates the database, and then takes
 * one of three paths. It can export user data and reset the database for an initial-data update,
 * check the role password on a Bluetooth-connected device, or go straight to Home. WipeUserData
 * deletes the database after confirmation. Some services are injected and others are resolved from
 * Mvx.IoCProvider when needed.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by PerformLogin when a login fails, and cleared by the Password setter whenever the
        /// entered text changes.
        /// </summary>
        private bool _isError;
        private string _password;
        private IMvxAsyncCommand _loginCommand;
        private IMvxAsyncCommand _resetPasswordCommand;
        private readonly ISettingsStorageService _settingStorageService;
        private readonly IUserInteractionProvider _interactionProvider;
        private readonly IComboxClient _comboxClient;
        private readonly IUserDataImportExportService _userDataImportExportService;
        private readonly IFileSystemService _fileSystemService;
        private readonly IScopedStorageService _scopedStorageService;

        public bool IsError
        {
            get => _isError;
            set
            {
                if (_isError == value)
                {
                    return;
                } //end if

                _isError = value;
                RaisePropertyChanged(() => IsError);
            } //end set
        } //end property IsError

        public string Password
        {
            get => _password;
            set
            {
                // Ordinal comparison means only a real text change passes on to the notification
                // and clears the error.
                if (string.Equals(_password, value, StringComparison.Ordinal))
                {
                    return;
                } //end if

                _password = value;
                RaisePropertyChanged(() => Password);
                // Editing the password hides any earlier login error.
                IsError = false;
            } //end set
        } //end property Password

        public IMvxAsyncCommand LoginCommand => _loginCommand
                                                ?? (_loginCommand = new MvxAsyncCommand(PerformLogin));

        public IMvxAsyncCommand ResetPasswordCommand => _resetPasswordCommand
                                                        ?? (_resetPasswordCommand =
                                                            new MvxAsyncCommand(WipeUserData));

        public LoginViewModel(ISettingsStorageService settingStorageService, IUserInteractionProvider interactionProvider,
            IComboxClient comboxClient, IUserDataImportExportService userDataImportExportService,
            IFileSystemService fileSystemService, IScopedStorageService scopedStorageService)
        {
            _settingStorageService = settingStorageService;
            _interactionProvider = interactionProvider;
            _comboxClient = comboxClient;
            _userDataImportExportService = userDataImportExportService;
            _fileSystemService = fileSystemService;
            _scopedStorageService = scopedStorageService;
        }

        /// <summary>
        /// The base is initialized first. The loading dialog then stays open for the whole license
        /// setup.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            var dialog = await _interactionProvider.LoadingDialogAsync();

            await InitLicenseFile();

            dialog.Close();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Drops the password-check subscription that PerformLogin sets up after a successful
            // login, each time this screen resumes.
            Mvx.IoCProvider.Resolve<IComboxPasswordService>().UnsubscribePasswordCheck();
        }

        private async Task InitLicenseFile()
        {
            var licenseService = Mvx.IoCProvider.Resolve<ILicenseService>();
            // When no license file exists, the data archive is initialized before the license is
            // read.
            if (!licenseService.LicenseFileExists())
            {
                await Mvx.IoCProvider.Resolve<IInitializeDataService>().InitializeDataArchive();
            }

            var toolLicense = await licenseService.GetLicenseFile();
            // Uses the container's IComboxClient rather than the injected _comboxClient field.
            Mvx.IoCProvider.Resolve<IComboxClient>().Configuration.SetLicenceFile(toolLicense);
        }

        private async Task PerformLogin()
        {
            // A null or empty password, or any mismatch (plain ordinal string inequality), sets
            // IsError and stops before the database is touched.
            if (string.IsNullOrEmpty(Password) || _settingStorageService.AppDatabaseCurrentPassword != Password)
            {
                IsError = true;
                return;
            } //end if

            try
            {
                // Any exception from unlocking or migrating is logged and shown as a login error,
                // with no navigation.
                Mvx.IoCProvider.Resolve<ISecurityService>().UnlockDatabase(Password);
                Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().MigrateDatabase();
            }
            catch (Exception ex)
            {
                IsError = true;
                Logger.Logger.Log_Exception(ex);
                return;
            } //end try

            // Copied only after a successful unlock and migration.
            _comboxClient.Configuration.InitialConfigurationValue = _settingStorageService.DatabaseConfigurationId;

            // Initial-data update path: the user is told, user data is exported, and the local
            // database is reset.
            if (Mvx.IoCProvider.Resolve<IInitializeDataService>().IsUpdateInitialDataNeeded())
            {
                await _interactionProvider.MessageAsync(GetLocalizedString("DbWillUpdate"));

                var dialog = await _interactionProvider.LoadingDialogAsync();

                // The file name is fetched once and used both for the local export path and for
                // the scoped-storage copy.
                var userDataFileName = _userDataImportExportService.GetNextFileName();
                string userDataFilePath;
                // With scoped storage the export goes under Documents and needs no permission
                // request. Otherwise it goes under the external files root and needs write
                // permission.
                if (_scopedStorageService.UseScopedStorage())
                {
                    userDataFilePath = _fileSystemService.GetPath(SystemFolderType.Documents,
                        System.IO.Path.Combine(FileSystemNamesService.UserDataExportFolder, userDataFileName));
                }
                else
                {
                    userDataFilePath = _fileSystemService.GetPath(SystemFolderType.ExternalFilesRoot,
                        System.IO.Path.Combine(FileSystemNamesService.UserDataExportFolder, userDataFileName));

                    var permission = await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetWriteExternalStorage();
                    // If permission is denied, the dialog is closed and the method returns with no
                    // export, reset or navigation.
                    if (!permission)
                    {
                        dialog.Close();
                        return;
                    }
                }

                // The database, init archive folder and settings are reset only when the export
                // reports success. On failure nothing is deleted, but navigation to
                // ConnectToComboxViewModel still follows.
                if (await _userDataImportExportService.PerformExport(userDataFilePath))
                {
                    Mvx.IoCProvider.Resolve<ISecurityService>().DeleteDatabaseFile();

                    _fileSystemService.DeleteFolder(
                        _fileSystemService.GetPath(SystemFolderType.ResourcesDirectory, "init_data_archive"));

                    _settingStorageService.JsonDbFilePath = null;
                    _settingStorageService.DatabaseInitialized = false;
                    // The cast selects the byte[] overload of SetRolePassword for the null
                    // argument.
                    _comboxClient.Configuration.SetRolePassword((byte[])null);
                    _settingStorageService.DatabaseUpgradeInProgress = true;
                    // The export path is recorded together with the upgrade-in-progress flag.
                    _settingStorageService.DatabaseUpgradeUserFilePath = userDataFilePath;

                    if (_scopedStorageService.UseScopedStorage())
                    {
                        var destFolder = await _scopedStorageService.GetDocumentTree(true);
                        // If no document tree is returned, no copy is made, and the export stays
                        // only at userDataFilePath.
                        if (destFolder != null)
                        {
                            var scopedFilePath =
                                _fileSystemService.CreateFile(destFolder, userDataFileName,
                                    "application/zip");
                            // Copy failures are swallowed. The export at userDataFilePath is left
                            // in place whether or not the copy succeeds.
                            try
                            {
                                await _fileSystemService.CopyFileToUri(userDataFilePath, scopedFilePath);
                            }
                            catch
                            {
                            }
                        } //end if
                    } //end if
                } //end if

                // The dialog is closed before navigating.
                dialog.Close();

                await _navigationService.Navigate<ConnectToComboxViewModel>();
            }
            else if (_comboxClient.ConnectionStatus.ConnectionType == ComboxConnectionType.Bluetooth)
            {
                var dialog = await _interactionProvider.LoadingDialogAsync();

                var loggedIn = await _comboxClient.CheckComboxPassword(_comboxClient.Configuration.RolePasswordHash);
                if (loggedIn)
                {
                    await _navigationService.Navigate<HomeViewModel>();
                    Mvx.IoCProvider.Resolve<IComboxPasswordService>().SubscribePasswordCheck();
                }
                else
                {
                    await _navigationService.Navigate<ComboxLoginViewModel>();
                } //end if

                dialog.Close();
            }
            else
            {
                // Other connection types go to Home without checking the device password.
                await _navigationService.Navigate<HomeViewModel>();
                Mvx.IoCProvider.Resolve<IComboxPasswordService>().SubscribePasswordCheck();
            } //end if
        } //end method PerformLogin

        private async Task WipeUserData()
        {
            // Arguments are description, delete button, cancel button and title. Only a true
            // response deletes anything.
            var response = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().ConfirmAsync(
                GetLocalizedString("ResetDialogDesc"),
                GetLocalizedString("ResetDialogDeleteButton"), GetLocalizedString("ResetDialogCancelButton"),
                GetLocalizedString("ResetDialogTitle"));

            if (response)
            {
                // Unlike the update path, only the database file is deleted. Settings and the init
                // archive folder are left as they are.
                Mvx.IoCProvider.Resolve<ISecurityService>().DeleteDatabaseFile();
                await _navigationService.Navigate<ConnectToComboxViewModel>();
            } //end if
        } //end method WipeUserData
    } //end class LoginViewModel
} //end namespace
