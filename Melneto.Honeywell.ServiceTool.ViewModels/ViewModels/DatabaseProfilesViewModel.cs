/*
 * Lets the user browse the device file system for database files ending in "bin" and import one.
 * The file-system browser service holds the current folder, which ItemSelectedCommand,
 * BackCommand, IsRootFolder and LoadData all read or change. After every folder move, the commands
 * raise IsRootFolder and call LoadData so the list and the back button follow the new location.
 * Choosing a file asks for confirmation and imports it through the database import service. On
 * success, it stops the combox password check and navigates to ConnectToComboxViewModel with a
 * clear-back-stack request.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.IO;

using DomainServices = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Core = Melneto.Honeywell.ServiceTool.Logic.Contracts;

using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;

using Providers = Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using LocalizedStrings = Melneto.Honeywell.ServiceTool.Localization.LocalizedStrings;

using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Services = Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.Navigation;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class DatabaseProfilesViewModel : CellsViewModelBase
    {
        private IMvxAsyncCommand<BaseCellModel> _itemSelectedCommand;
        private IMvxAsyncCommand _backCommand;
        private string _backButtonTitle;

        /// <summary>
        /// Suffixes are written without a leading dot. The constructor hands them to the browser
        /// service so LoadData lists only matching files.
        /// </summary>
        private readonly string[] _visibleSuffixes = { "bin" };

        private readonly Core.Services.IFileSystemBrowserService _fileSystemBrowserService;
        private readonly Providers.IUserInteractionProvider _userInteractionProvider;
        private readonly DomainServices.ISecurityService _securityService;
        private readonly DomainServices.ISettingsStorageService _settingsStorageService;
        private readonly Core.Domain.Providers.IEncryptionDecryptionProvider _encryptionDecryptionProvider;
        private readonly DomainServices.IInitializeDataService _initializeDataService;
        private readonly Core.Services.IFileSystemService _fileSystemService;
        private readonly Services.IDatabaseImportService _databaseImportService;

        public IMvxAsyncCommand<BaseCellModel> ItemSelectedCommand
        {
            get
            {
                _itemSelectedCommand ??= new MvxAsyncCommand<BaseCellModel>(async (BaseCellModel obj) =>
                    {
                        // Files and folders are told apart by cell model type; any other kind of
                        // cell is ignored.
                        if (obj is FileCellModel file)
                        {
                            var isSelected = await _userInteractionProvider.ConfirmAsync(GetLocalizedString("ConfirmDatabase"),
                                LocalizedStrings.GetString("Confirm"), LocalizedStrings.GetString("Cancel"));

                            if (!isSelected)
                                return;

                            // The cell title is taken as the file name: CurrentFolder "/data" and
                            // Title "site.bin" give "/data/site.bin".
                            string currentFolderAndFile = Path.Combine(_fileSystemBrowserService.CurrentFolder, obj.Title);
                            
                            var importResult = await _databaseImportService.PerformImport(currentFolderAndFile);

                            // Only these two outcomes produce a visible response. Any other import
                            // result leaves the user on this screen with no message.
                            if (importResult == Services.ImportResult.SignatureNotValid)
                            {
                                await _userInteractionProvider.MessageAsync(GetLocalizedString("SignatureNotValid"));
                            }
                            else if (importResult == Services.ImportResult.Success)
                            {
                                // Stops the password check started by DatabasePasswordViewModel
                                // before leaving for the connection screen.
                                Mvx.IoCProvider.Resolve<Services.IComboxPasswordService>().UnsubscribePasswordCheck();

                                // The navigation-mode entry carries
                                // NavigationRequestBy.ClearBackStack to the target view model in
                                // the bundle parameters.
                                var bundle = new MvxBundle(new Dictionary<string, string> { { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack } });
                                await _navigationService.Navigate<ConnectToComboxViewModel>(bundle);
                            }
                        }
                        else if (obj is FolderCellModel folder)
                        {
                            _fileSystemBrowserService.MoveToFolder(obj.Title);
                            // Below the root, Back moves up a level instead of closing, so the
                            // button title changes to match.
                            BackButtonTitle = LocalizedStrings.GetString("Back");

                            // IsRootFolder has no backing field, so its change must be raised by
                            // hand after each move and before the list is reloaded.
                            await RaisePropertyChanged(() => IsRootFolder);
                            await LoadData();
                        }
                    });

                return _itemSelectedCommand;
            }
        }

        public IMvxAsyncCommand BackCommand
        {
            get
            {
                _backCommand ??= new MvxAsyncCommand(async () =>
                    {
                        // At the root, Back closes the screen; deeper down it moves up one level.
                        // The title becomes Close only when that step lands on the root. For
                        // example, from two levels down it stays Back, and from one level down it
                        // turns to Close.
                        if (_fileSystemBrowserService.CurrentFolderIsRoot)
                        {
                            await _navigationService.Close(this);
                        }
                        else
                        {
                            _fileSystemBrowserService.MoveBack();
                            BackButtonTitle = _fileSystemBrowserService.CurrentFolderIsRoot ? LocalizedStrings.GetString("Close") : LocalizedStrings.GetString("Back");

                            await RaisePropertyChanged(() => IsRootFolder);
                            await LoadData();
                        }
                    });

                return _backCommand;
            }
        }

        public string BackButtonTitle
        {
            get { return _backButtonTitle; }
            private set
            {
                if (string.Equals(_backButtonTitle, value, StringComparison.Ordinal))
                    return;

                _backButtonTitle = value;
                RaisePropertyChanged(() => BackButtonTitle);
            }
        }

        /// <summary>
        /// Reads the browser service on every access, which is why callers raise its change notice
        /// after each move.
        /// </summary>
        public bool IsRootFolder
        { 
            get
            {
                return _fileSystemBrowserService.CurrentFolderIsRoot;
            }
        }

        /// <summary>
        /// True when no cells have been set or the cell list has no entries. LoadData raises it
        /// after replacing the cells.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Cells == null || Cells.Count < 1;
            }
        }

        public DatabaseProfilesViewModel(Core.Services.IFileSystemBrowserService fileSystemBrowserService, 
                                         Providers.IUserInteractionProvider userInteractionProvider,
                                         DomainServices.ISecurityService securityService,
                                         DomainServices.ISettingsStorageService settingsStorageService,
                                         Core.Domain.Providers.IEncryptionDecryptionProvider encryptionDecryptionProvider,
                                         DomainServices.IInitializeDataService initializeDataService,
                                         Core.Services.IFileSystemService fileSystemService,
                                         Services.IDatabaseImportService databaseImportService)
        {
            _fileSystemBrowserService = fileSystemBrowserService;
            _userInteractionProvider = userInteractionProvider;
            _securityService = securityService;
            _settingsStorageService = settingsStorageService;
            _encryptionDecryptionProvider = encryptionDecryptionProvider;
            _initializeDataService = initializeDataService;
            _fileSystemService = fileSystemService;
            _databaseImportService = databaseImportService;

            Title = GetLocalizedString("Title");
            // Browsing starts at the root, where Back closes the screen.
            BackButtonTitle = LocalizedStrings.GetString("Close");

            // Must be set before Initialize calls LoadData, so that the first search already
            // applies the filter.
            _fileSystemBrowserService.FileSuffixesToSearch = _visibleSuffixes;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        /// <summary>
        /// Rebuilds the whole list for the current folder: folders first, then matching files with
        /// their UTC modification time. Everything goes into one section that replaces the previous
        /// cells.
        /// </summary>
        private async Task LoadData()
        {
            var folders = await _fileSystemBrowserService.SearchForFoldersOnCurrentPath();
            var files = await _fileSystemBrowserService.SearchForFilesOnCurrentPath();

            // Starts from an empty array and fills Items, so a folder with nothing in it still
            // yields one section with no items.
            var allItems = new ObservableTitledCollection<BaseCellModel>(Array.Empty<BaseCellModel>());

            foreach (var item in folders)
            {
                allItems.Items.Add(new FolderCellModel(item));
            }

            foreach (var item in files)
            {
                var fileModifiedDate = _fileSystemBrowserService.GetFileModifiedTimeUtc(item);

                allItems.Items.Add(new FileCellModel(item, fileModifiedDate));
            }

            SetCells(new[] { allItems });

            // Raised after SetCells because IsEmpty reads Cells.
            await RaisePropertyChanged(() => IsEmpty);
        }
    }
}
