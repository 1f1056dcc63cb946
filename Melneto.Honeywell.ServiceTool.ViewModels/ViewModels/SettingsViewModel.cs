/*
 * Backs a settings screen that shows version, build date and language text, and offers commands
 * for a Combox firmware reflash, the support email, deleting local data, signing out, changing the
 * working directory, and importing or exporting user data and a database. The import and export
 * commands branch on whether scoped storage is in use. With it, they get a URI from the scoped
 * storage service and do the work inline behind a loading dialog. Without it, they check a runtime
 * storage permission and navigate to a separate screen. The shared SettingsUpdater is cancelled
 * before any action that touches data or the device, and is restarted by passing this instance
 * back to it. Successful imports, sign-out and data deletion navigate with a bundle that asks for
 * the back stack to be cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for commands that are built lazily on first read of their properties.
        /// Because of the ??= operator, each property then returns the same command instance.
        /// </summary>
        private IMvxAsyncCommand _supportEmailCommand;
        private IMvxAsyncCommand _updateComboxFirmwareCommand;
        private IMvxAsyncCommand _deleteLocalDataCommand;
        private IMvxAsyncCommand _signOutCommand;

        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly ComboxReflashService _comboxReflashService;
        private readonly SettingsUpdater _settingsUpdater;
        private readonly IFileSystemService _fileSystemService;
        private readonly IEncryptionDecryptionProvider _encryptionDecryptionProvider;
        private readonly IInitializeDataService _initializeDataService;
        private readonly IComboxClient _comboxClient;
        private readonly IComboxPasswordService _passwordService;
        private readonly ISecurityService _securityService;
        private readonly IScopedStorageService _scopedStorageService;
        private readonly IDatabaseImportService _databaseImportService;
        private readonly IUserDataImportExportService _userDataImportExportService;

        /// <summary>
        /// Backing fields for commands that the constructor assigns once, through setters that
        /// raise PropertyChanged, unlike the lazily built commands above.
        /// </summary>
        private IMvxAsyncCommand _pickLanguageCommand;
        private IMvxAsyncCommand _importDatabaseCommand;
        private IMvxAsyncCommand _exportUserDataCommand;
        private IMvxAsyncCommand _importUserDataCommand;
        private IMvxAsyncCommand _changeWorkingDirectoryCommand;

        /// <summary>
        /// Static, so its value outlives any single instance. Initialize resets it to false before
        /// starting the reflash, so each time it is set to true it starts at most one reflash.
        /// </summary>
        public static bool StartReflashAfterInit { get; set; }

        public IMvxAsyncCommand UpdateComboxFirmwareCommand => _updateComboxFirmwareCommand ??= new MvxAsyncCommand(UpdateFirmwareCombox);

        public IMvxAsyncCommand SupportEmailCommand => _supportEmailCommand ??= new MvxAsyncCommand(ShowEmailSupport);

        public IMvxAsyncCommand DeleteLocalDataCommand => _deleteLocalDataCommand ??= new MvxAsyncCommand(DeleteLocalData);

        public IMvxAsyncCommand SignOutCommand => _signOutCommand ??= new MvxAsyncCommand(SignOut);

        private bool _comboxFirmwareUpdateAvailable;
        private string _comboxFirmwareVersionText;
        private string _comboxFirmwareUpdateText;
        private string _applicationVersionText;
        private string _buildDateText;
        private string _languageTitle;

        public IMvxAsyncCommand PickLanguageCommand
        {
            get => _pickLanguageCommand;
            set
            {
                // Reassigning the same command raises no notification. The setters below follow
                // the same compare-then-raise pattern.
                if (Equals(_pickLanguageCommand, value))
                {
                    return;
                }
                _pickLanguageCommand = value;
                RaisePropertyChanged(() => PickLanguageCommand);
            }
        }

        public IMvxAsyncCommand ImportDatabaseCommand
        {
            get => _importDatabaseCommand;
            set
            {
                if (Equals(_importDatabaseCommand, value))
                {
                    return;
                }
                _importDatabaseCommand = value;
                RaisePropertyChanged(() => ImportDatabaseCommand);
            }
        }

        public IMvxAsyncCommand ExportUserDataCommand
        {
            get => _exportUserDataCommand;
            set
            {
                if (Equals(_exportUserDataCommand, value))
                {
                    return;
                }
                _exportUserDataCommand = value;
                RaisePropertyChanged(() => ExportUserDataCommand);
            }
        }

        public IMvxAsyncCommand ImportUserDataCommand
        {
            get => _importUserDataCommand;
            set
            {
                if (Equals(_importUserDataCommand, value))
                {
                    return;
                }
                _importUserDataCommand = value;
                RaisePropertyChanged(() => ImportUserDataCommand);
            }
        }

        public IMvxAsyncCommand ChangeWorkingDirectoryCommand
        {
            get => _changeWorkingDirectoryCommand;
            set
            {
                if (Equals(_changeWorkingDirectoryCommand, value))
                {
                    return;
                }
                _changeWorkingDirectoryCommand = value;
                RaisePropertyChanged(() => ChangeWorkingDirectoryCommand);
            }
        }

        public bool ComboxFirmwareUpdateAvailable
        {
            get => _comboxFirmwareUpdateAvailable;
            internal set
            {
                if (_comboxFirmwareUpdateAvailable == value)
                {
                    return;
                }
                _comboxFirmwareUpdateAvailable = value;
                RaisePropertyChanged(() => ComboxFirmwareUpdateAvailable);
            }
        }

        public string ComboxFirmwareVersionText
        {
            get => _comboxFirmwareVersionText;
            internal set
            {
                // An ordinal comparison means only an exact change of the text raises
                // PropertyChanged. Null compared with null also counts as equal, so it raises
                // nothing.
                if (string.Equals(_comboxFirmwareVersionText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _comboxFirmwareVersionText = value;
                RaisePropertyChanged(() => ComboxFirmwareVersionText);
            }
        }

        public string ComboxFirmwareUpdateText
        {
            get => _comboxFirmwareUpdateText;
            internal set
            {
                if (string.Equals(_comboxFirmwareUpdateText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _comboxFirmwareUpdateText = value;
                RaisePropertyChanged(() => ComboxFirmwareUpdateText);
            }
        }

        public string ApplicationVersionText
        {
            get => _applicationVersionText;
            internal set
            {
                if (string.Equals(_applicationVersionText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _applicationVersionText = value;
                RaisePropertyChanged(() => ApplicationVersionText);
            }
        }

        public string BuildDateText
        {
            get => _buildDateText;
            private set
            {
                if (string.Equals(_buildDateText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _buildDateText = value;
                RaisePropertyChanged(() => BuildDateText);
            }
        }

        public string LanguageTitle
        {
            get => _languageTitle;
            private set
            {
                if (string.Equals(_languageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _languageTitle = value;
                RaisePropertyChanged(() => LanguageTitle);
            }
        }

        /// <summary>
        /// Looked up again on every read rather than cached, so it follows the current language.
        /// </summary>
        public string SupportEmail => LocalizedStrings.GetString("SupportMail");

        /// <summary>
        /// Recomputed on every read. OnResume raises a change for it so that bindings show the
        /// stored language after returning to this screen.
        /// </summary>
        public string LanguageValue => TranslateLanguage();

        public SettingsViewModel(IPackageInfoService packageInfoService,
                                 IUserInteractionProvider userInteractionProvider,
                                 ISettingsStorageService settingsStorageService,
                                 IMvxMessenger messenger,
                                 ComboxReflashService comboxReflashService,
                                 SettingsUpdater settingsUpdater,
                                 IFileSystemService fileSystemService,
                                 IEncryptionDecryptionProvider encryptionDecryptionProvider,
                                 IInitializeDataService initializeDataService,
                                 ISecurityService securityService,
                                 IComboxPasswordService passwordService,
                                 IComboxClient comboxClient,
                                 IScopedStorageService scopedStorageService,
                                 IDatabaseImportService databaseImportService,
                                 IUserDataImportExportService userDataImportExportService
        )
        {
            _userInteractionProvider = userInteractionProvider;
            _settingsStorageService = settingsStorageService;
            _comboxReflashService = comboxReflashService;
            _settingsUpdater = settingsUpdater;
            _fileSystemService = fileSystemService;
            _comboxClient = comboxClient;
            _passwordService = passwordService;
            _encryptionDecryptionProvider = encryptionDecryptionProvider;
            _initializeDataService = initializeDataService;
            _securityService = securityService;
            _scopedStorageService = scopedStorageService;
            _databaseImportService = databaseImportService;
            _userDataImportExportService = userDataImportExportService;

            // Shown until other code replaces it through the internal setter. Nothing else in this
            // class assigns it.
            ComboxFirmwareVersionText = LocalizedStrings.GetString("Loading");
            Title = GetLocalizedString("Title");
            ApplicationVersionText = packageInfoService.GetVersion();
            // GetBuildDate may return null, and the localized NotAvailable text is shown in that
            // case. Otherwise the format gives day and month as two digits and a four-digit year,
            // separated by dots.
            BuildDateText = packageInfoService.GetBuildDate()?.ToString("dd.MM.yyyy") ??
                            LocalizedStrings.GetString("NotAvailable");

            // Only navigates. The language chosen there reaches this screen through the
            // LanguageValue refresh in OnResume.
            PickLanguageCommand = new MvxAsyncCommand(async () => { await _navigationService.Navigate<LanguageListViewModel>(); });

            ExportUserDataCommand = new MvxAsyncCommand(async () =>
            {
                // With scoped storage, the export runs here against a URI from SaveUserDataFile.
                // Otherwise, it is handed to UserDataExportViewModel, but only if write permission
                // is granted.
                if (_scopedStorageService.UseScopedStorage())
                {
                    IDialog progressDialog = await _userInteractionProvider.LoadingDialogAsync();
                    // Starts as the failure text and is replaced only after a successful export.
                    // An empty URI, a false result from PerformExport or an exception therefore
                    // all end with the failure message.
                    string message = GetLocalizedString("ExportFailed");
                    try
                    {
                        // This name is only passed to SaveUserDataFile. The success message uses
                        // the name read back from the returned URI instead.
                        string fileTitle = _userDataImportExportService.GetNextFileName();
                        var scopedStorageService = Mvx.IoCProvider.Resolve<IScopedStorageService>();
                        string? userDataUriString = await scopedStorageService.SaveUserDataFile (fileTitle);
                        
                        if (!string.IsNullOrEmpty(userDataUriString))
                        {
                            using Stream outputStream = _fileSystemService.OpenWriteStreamFromUri(userDataUriString);
                            // The using declaration keeps the stream open while PerformExport
                            // writes into it. It disposes the stream when the block ends,
                            // including when an exception is thrown.
                            if (await _userDataImportExportService.PerformExport (outputStream))
                            {
                                string fileName = _fileSystemService.GetFileNameFromUri(userDataUriString);

                                // Will be used as a success hint below again
                                message = string.Format(GetLocalizedString("ExportDone"), fileName);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        
                    }

                    // Runs after the try/catch, so the loading dialog closes whether or not the
                    // export threw, before the result message appears.
                    progressDialog.Close();
                    await _userInteractionProvider.MessageAsync(message);
                }
                else if (await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetWriteExternalStorage())
                {
                    // If permission is refused, the command ends without a message or navigation.
                    await _navigationService.Navigate<UserDataExportViewModel>();
                }
            });
            ImportUserDataCommand = new MvxAsyncCommand(async () =>
            {
                // Mirrors the export command. With scoped storage the import runs inline from the
                // URI that LoadUserDataFile returns. Otherwise it goes to UserDataImportViewModel
                // after a read permission check.
                if (_scopedStorageService.UseScopedStorage())
                {
                    string? userDataUriString = await Mvx.IoCProvider.Resolve<IScopedStorageService>().LoadUserDataFile();
                    
                    // A null or empty URI ends the command silently, with no dialog or message.
                    if (!string.IsNullOrEmpty(userDataUriString))
                    {
                        // Declining returns before the updater is cancelled, so it keeps running.
                        if (!await _userInteractionProvider.ConfirmAsync(GetLocalizedString("ConfirmUserData"), LocalizedStrings.GetString("Confirm"), LocalizedStrings.GetString("Cancel")))
                        {
                            return;
                        }

                        IDialog progressDialog = await _userInteractionProvider.LoadingDialogAsync();
                        // Stopped before the data is replaced. Every outcome except Success
                        // restarts it at the end of this block, while Success navigates away and
                        // returns without restarting it.
                        await _settingsUpdater.Cancel();

                        // Left unchanged when opening the stream or importing throws, so an
                        // exception shows the ImportFailed message.
                        ImportResult result = ImportResult.ImportFailed;
                        try
                        {
                            using Stream inputStream = _fileSystemService.OpenReadStreamFromUri(userDataUriString);
                            result = await _userDataImportExportService.PerformImport(inputStream);
                        }
                        catch (Exception exception)
                        {

                        }

                        progressDialog.Close();

                        // A result value not listed here shows no message and falls through to the
                        // updater restart.
                        switch (result)
                        {
                            // Drops the password check subscription, then opens login with a
                            // cleared back stack.
                            case ImportResult.Success:
                                Mvx.IoCProvider.Resolve<IComboxPasswordService>().UnsubscribePasswordCheck();
                                var bundle = new MvxBundle(new Dictionary<string, string>()
                                {
                                    { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack }
                                });
                                await _navigationService.Navigate<LoginViewModel>(bundle);
                                return;
                            case ImportResult.DatabaseNotCompatible:
                                await _userInteractionProvider.MessageAsync(GetLocalizedString("DatabaseIsNotCompatible"));
                                break;
                            case ImportResult.FileNotValid:
                                await _userInteractionProvider.MessageAsync(GetLocalizedString("FileNotValid"));
                                break;
                            case ImportResult.ImportFailed:
                                await _userInteractionProvider.MessageAsync(GetLocalizedString("ImportFailed"));
                                break;
                        }

                        await _settingsUpdater.InitializeWithViewModel(this);
                    }
                }
                else if (await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetReadExternalStorage())
                {
                    await _navigationService.Navigate<UserDataImportViewModel>();
                }
            });
            // Same scoped storage split as the user data import, but the path from
            // LoadDatabaseFile goes straight to the database import service. On success, the app
            // goes to ConnectToComboxViewModel.
            ImportDatabaseCommand = new MvxAsyncCommand(async () =>
            {
                if (_scopedStorageService.UseScopedStorage())
                {
                    string? dbPath = await Mvx.IoCProvider.Resolve<IScopedStorageService>().LoadDatabaseFile();
                    
                    if (!string.IsNullOrEmpty(dbPath))
                    {
                        if (!await _userInteractionProvider.ConfirmAsync(GetLocalizedString("ConfirmDatabase"), LocalizedStrings.GetString("Confirm"), LocalizedStrings.GetString("Cancel")))
                        {
                            return;
                        }

                        IDialog progressDialog = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().LoadingDialogAsync();
                        await _settingsUpdater.Cancel();

                        var result = await _databaseImportService.PerformImport(dbPath);
                        progressDialog.Close();

                        // Only SignatureNotValid and Success are handled. Any other result closes
                        // the dialog with no message and does not restart the updater in this
                        // command.
                        if (result == ImportResult.SignatureNotValid)
                        {
                            await _userInteractionProvider.MessageAsync(GetLocalizedString("SignatureNotValid"));
                        }
                        else if (result == ImportResult.Success)
                        {
                            Mvx.IoCProvider.Resolve<IComboxPasswordService>().UnsubscribePasswordCheck();
                            var bundle = new MvxBundle(new Dictionary<string, string>()
                            {
                                { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack }
                            });
                            await _navigationService.Navigate<ConnectToComboxViewModel>(bundle);
                        }
                    }
                }
                else if (await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetReadExternalStorage())
                {
                    await _navigationService.Navigate<DatabaseProfilesViewModel>();
                }
            });

            // Only works with scoped storage. Without it, running the command throws
            // NotSupportedException.
            ChangeWorkingDirectoryCommand = new MvxAsyncCommand(async () =>
            {
                if (_scopedStorageService.UseScopedStorage())
                {
                    await _scopedStorageService.ChangeDocumentTree();
                }
                else
                    throw new NotSupportedException();
            });

            // Registers OnMessageReceived for back-navigation messages that carry a
            // LanguageItemViewModel type argument.
            messenger.Subscribe<NavigationBackMessage<LanguageItemViewModel>>(OnMessageReceived);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            Logger.Logger.Log_Action(this, 
                $"SettingsViewModel - Init() - StartReflashAfterInit=={StartReflashAfterInit}");
            // The flag is cleared before the reflash is awaited, so another Initialize during the
            // reflash does not start a second one.
            if (StartReflashAfterInit)
            {
                StartReflashAfterInit = false;
                await UpdateFirmwareCombox();
            }
        }

        /// <summary>
        /// Only the title is refreshed here. LanguageValue is refreshed in OnResume.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            Title = GetLocalizedString("Title");
        }

        /// <summary>
        /// Refreshes LanguageValue, then restarts the updater with this instance. This pairs with
        /// OnPause, which cancels it.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await RaisePropertyChanged(() => LanguageValue);
            await _settingsUpdater.InitializeWithViewModel(this);
        }

        protected override async void OnPause()
        {
            base.OnPause();

            await _settingsUpdater.Cancel();
        }

        private void OnMessageReceived(object message)
        {
        }

        /// <summary>
        /// Turns the stored culture name into its CultureInfo display name. A null stored value
        /// makes the CultureInfo constructor throw ArgumentNullException when LanguageValue is
        /// read.
        /// </summary>
        private string TranslateLanguage()
        {
            var cultureInfo = new CultureInfo(_settingsStorageService.CurrentLanguage);
            return cultureInfo.DisplayName;
        }

        private async Task ShowEmailSupport()
        {
            // Opens the email editor with the localized support address.
            await _userInteractionProvider.ShowEmailEditor(SupportEmail);
        }

        private async Task DeleteLocalData()
        {
            // Nothing is deleted or changed unless the user confirms.
            if (await Mvx.IoCProvider.Resolve<IUserInteractionProvider>()
                .ConfirmAsync(GetLocalizedString("DeleteLocalDataDialogMessage"), LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel")))
            {
                // First stops the updater. Then it deletes the database file and the
                // init_data_archive folder under the root, clears the stored JSON path and the
                // initialized flag, and sets the Combox role password to null. Finally it shows
                // the EULA screen with a cleared back stack.
                await _settingsUpdater.Cancel();
                Mvx.IoCProvider.Resolve<ISecurityService>().DeleteDatabaseFile();
                _fileSystemService.DeleteFolder(
                    _fileSystemService.GetPath(SystemFolderType.Root,
                        "init_data_archive"));

                _settingsStorageService.JsonDbFilePath = null;
                _settingsStorageService.DatabaseInitialized = false;

                // The cast gives null the type byte[] for overload resolution.
                _comboxClient.Configuration.SetRolePassword((byte[])null);

                var bundle = new MvxBundle(new Dictionary<string, string>()
                {
                    { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack }
                });
                await _navigationService.Navigate<EulaViewModel>(bundle);
            }
        }

        /// <summary>
        /// Unlike DeleteLocalData, this removes no files. It locks the database and drops the
        /// password check, then opens login with a cleared back stack.
        /// </summary>
        private async Task SignOut()
        {
            await _settingsUpdater.Cancel();
            Mvx.IoCProvider.Resolve<ISecurityService>().LockDatabase();
            Mvx.IoCProvider.Resolve<IComboxPasswordService>().UnsubscribePasswordCheck();
            var bundle = new MvxBundle(new Dictionary<string, string>()
            {
                { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack }
            });
            await _navigationService.Navigate<LoginViewModel>(bundle);
        }

        private async Task UpdateFirmwareCombox()
        {
            try
            {
                // The flag stays set for the whole reflash. The updater is cancelled before
                // Reflash and restarted after it completes.
                _comboxClient.ComboxReflashRunning = true;

                await _settingsUpdater.Cancel();
                await _comboxReflashService.Reflash();
                await _settingsUpdater.InitializeWithViewModel(this);

                _comboxClient.ComboxReflashRunning = false;
            }
            catch (ComboxLostConnectionException exception)
            {
                // On a lost connection the app navigates to the reconnect screen.
                // ComboxReflashRunning stays true and the updater stays cancelled.
                await _navigationService.Navigate<ReflashComboxReconnectViewModel>();
            }
            catch (ReflashEndsException exception)
            {
                // Handled like normal completion: the updater is restarted and the flag is
                // cleared. Any other exception leaves this method unhandled.
                await _settingsUpdater.InitializeWithViewModel(this);
                _comboxClient.ComboxReflashRunning = false;
            }
        }
    }
}
