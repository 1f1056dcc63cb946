/*
 * Lets the user browse folders for files with the import/export service's suffix and import user
 * data from a chosen file. A shared file-system browser service holds the current folder.
 * Selecting a folder moves into it, while Back moves up or closes the screen at the root, and each
 * move reloads the cells and refreshes IsRootFolder and the back button title. Selecting a file
 * asks for confirmation and runs the import behind a loading dialog. On success it unsubscribes
 * the combox password check and navigates to login with a clear-back-stack bundle, and each listed
 * failure result shows its own message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class UserDataImportViewModel : CellsViewModelBase, INotifyPropertyChanged
    {
        private IMvxAsyncCommand<BaseCellModel> _itemSelectedCommand;
        private IMvxAsyncCommand _backCommand;

        private string _backButtonTitle;
        /// <summary>
        /// Cells that are neither FileCellModel nor FolderCellModel are ignored. obj.Title is taken
        /// as the file or folder name inside the browser's current folder.
        /// </summary>
        public IMvxAsyncCommand<BaseCellModel> ItemSelectedCommand => _itemSelectedCommand ??= new MvxAsyncCommand<BaseCellModel>(async obj =>
        {
            if (obj is FileCellModel)
            {
                if (!await _userInteractionProvider.ConfirmAsync(GetLocalizedString("ConfirmUserData"),
                         LocalizedStrings.GetString("Confirm"), LocalizedStrings.GetString("Cancel")))
                {
                    return;
                }

                var progressDialog = await _userInteractionProvider.LoadingDialogAsync();

                var result =
                    await _userDataImportExportService.PerformImport(Path.Combine(_fileSystemBrowserService.CurrentFolder, obj.Title));

                // The dialog is closed as soon as the import returns, before any result message or
                // navigation is shown.
                progressDialog.Close();

                // Any result value not listed below passes through with no message and no
                // navigation.
                switch (result)
                {
                    case ImportResult.Success:
                        // The password service is resolved from the container at this point, not
                        // injected, and is unsubscribed before login is opened with the
                        // ClearBackStack navigation mode in the bundle.
                        var passwordService = Mvx.IoCProvider!.Resolve<IComboxPasswordService>();
                        passwordService.UnsubscribePasswordCheck();
                        var bundle = new MvxBundle(new Dictionary<string, string>
                        {
                            { NavigationRequestBy.NavigationMode, NavigationRequestBy.ClearBackStack }
                        });
                        await _navigationService.Navigate<LoginViewModel>(bundle);
                        break;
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
            }
            else if (obj is FolderCellModel)
            {
                _fileSystemBrowserService.MoveToFolder(obj.Title);
                // Moving into a folder always leaves the root, so the title is set to Back without
                // checking.
                BackButtonTitle = LocalizedStrings.GetString("Back");
                await RaisePropertyChanged(() => IsRootFolder);
                await LoadData();
            }
        });

        public IMvxAsyncCommand BackCommand => _backCommand ??= new MvxAsyncCommand(async () =>
        {
            // At the root, Back closes this screen instead of moving up, which matches the Close
            // title shown there.
            if (_fileSystemBrowserService.CurrentFolderIsRoot)
            {
                await _navigationService.Close(this);
                return;
            }

            _fileSystemBrowserService.MoveBack();
            
            // After moving up, the title changes back to Close only if the new folder is the root.
            // For example, Back from a folder one level deep reaches the root and shows Close,
            // while Back from two levels deep keeps Back.
            BackButtonTitle = _fileSystemBrowserService.CurrentFolderIsRoot
                ? LocalizedStrings.GetString("Close")
                : LocalizedStrings.GetString("Back");
            await RaisePropertyChanged(() => IsRootFolder);
            await LoadData();
        });

        readonly IFileSystemBrowserService _fileSystemBrowserService;
        readonly IUserInteractionProvider _userInteractionProvider;
        readonly IUserDataImportExportService _userDataImportExportService;

        public string BackButtonTitle
        {
            get => _backButtonTitle;
            private set
            {
                // The ordinal comparison skips the change notification when the same text is set
                // again, such as Back while moving between subfolders.
                if (string.Equals(_backButtonTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _backButtonTitle = value;
                RaisePropertyChanged(nameof(BackButtonTitle));
            }
        }

        public bool IsRootFolder => _fileSystemBrowserService.CurrentFolderIsRoot;

        /// <summary>
        /// Because this value is computed from Cells and has no setter, LoadData raises its change
        /// notification explicitly after replacing the cells.
        /// </summary>
        public bool IsEmpty => Cells == null || Cells.Count < 1;

        public UserDataImportViewModel(
            IFileSystemBrowserService fileSystemBrowserService, 
            IUserInteractionProvider userInteractionProvider,
            IUserDataImportExportService userDataImportExportService)
        {
            _fileSystemBrowserService = fileSystemBrowserService;
            _userInteractionProvider = userInteractionProvider;
            _userDataImportExportService = userDataImportExportService;

            Title = GetLocalizedString("Title");
            BackButtonTitle = LocalizedStrings.GetString("Close");
            // Set in the constructor, before Initialize calls LoadData, so the first file search
            // already uses this single suffix.
            _fileSystemBrowserService.FileSuffixesToSearch = new List<string> { _userDataImportExportService.GetFileSuffix() };
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadData();
        }

        /// <summary>
        /// Each call builds a fresh collection with folders first and then files, each file
        /// carrying its UTC modification time. The cells are replaced in one SetCells call rather
        /// than by editing the current list.
        /// </summary>
        async Task LoadData()
        {
            var cells = new ObservableTitledCollection<BaseCellModel>(Array.Empty<BaseCellModel>());

            var folders = await _fileSystemBrowserService.SearchForFoldersOnCurrentPath();
            foreach (var folder in folders)
            {
                cells.Items.Add(new FolderCellModel(folder));
            }

            var files = await _fileSystemBrowserService.SearchForFilesOnCurrentPath();
            foreach (var file in files)
            {
                var modifyTime = _fileSystemBrowserService.GetFileModifiedTimeUtc(file);

                cells.Items.Add(new FileCellModel(file, modifyTime));
            }

            SetCells(cells);
            await RaisePropertyChanged(() => IsEmpty);
        }
    }
}
