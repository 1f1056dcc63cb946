/*
 * Exports user data to a file in an export folder under external storage when the screen
 * initializes. A loading dialog is shown while the export runs, and TextContent then holds a
 * success or failure text that includes the file name. This is the screen SettingsViewModel opens
 * when scoped storage is off and write permission has been granted.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    /// <summary>
    /// The domain storage goes to the base constructor, and the same instance is also kept in
    /// _domainStorage.
    /// </summary>
    public class UserDataExportViewModel : DomainViewModelBase
    {
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IServiceToolDomainStorage _domainStorage;
        private readonly IUserDataImportExportService _userDataImportExportService;
        private readonly IFileSystemService _fileSystemService;
        private string _textContent;

        public string TextContent
        {
            get => _textContent;
            protected set
            {
                if (string.Equals(_textContent, value, StringComparison.Ordinal))
                {
                    return;
                }
                _textContent = value;
                RaisePropertyChanged(() => TextContent);
            }
        }

        public UserDataExportViewModel(IServiceToolDomainStorage domainStorage,
                                       IUserInteractionProvider userInteractionProvider,
                                       IUserDataImportExportService userDataImportExportService,
                                       IFileSystemService fileSystemService)
            : base(domainStorage)
        {
            _domainStorage = domainStorage;
            _userInteractionProvider = userInteractionProvider;
            _userDataImportExportService = userDataImportExportService;
            _fileSystemService = fileSystemService;

            Title = GetLocalizedString("Title");
            // Shown until Initialize replaces it with the outcome of the export.
            TextContent = GetLocalizedString("Exporting");
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            IDialog progressDialog = await _userInteractionProvider.LoadingDialogAsync();

            // The file name comes from GetNextFileName. The full path places that name inside
            // UserDataExportFolder, resolved under external storage.
            string fileName = _userDataImportExportService.GetNextFileName();
            string filePath = _fileSystemService.GetPath(SystemFolderType.ExternalStorage, Path.Combine(FileSystemNamesService.UserDataExportFolder, fileName));
            
            // Uses the path overload of PerformExport. The scoped storage flow in
            // SettingsViewModel passes a stream instead.
            if (await _userDataImportExportService.PerformExport(filePath))
            {
                TextContent = string.Format(GetLocalizedString("ExportDone"), fileName);
            }
            else
            {
                TextContent = string.Format(GetLocalizedString("ExportFailed"), fileName);
            }

            // Closed only after TextContent holds the outcome.
            progressDialog.Close();
        }
    }
}
