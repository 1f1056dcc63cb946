/*
 * Shows one data-logging CSV file and lets the user export it. Prepare copies the navigation
 * parameters into bindable properties and fields. Initialize then reads the start of the CSV at
 * CsvLogFilePath for a preview, so Prepare must run first. ExportLogData asks the user to mail the
 * CSV, mail it zipped or save it to a folder, then hands the work to one of four copy helpers.
 * Which helper runs depends on whether scoped storage is in use: two write to a path in the
 * private DataLogging documents folder, two to a document tree URI from the scoped storage
 * service. Each helper closes the progress dialog and returns null on failure, which ends the
 * export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging
{
    public class DataLoggingLogDetailViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<DataLoggingLogDetailViewModel.Parameter>
    {
        /// <summary>
        /// Navigation payload read once by Prepare.
        /// </summary>
        public class Parameter
        {
            public string CsvLogFilePath { get; set; }
            public DateTime Created { get; set; }
            /// <summary>
            /// Prepare divides this by 2^20 before formatting the title, so 3145728 shows as 3.
            /// </summary>
            public long Size { get; set; }
            /// <summary>
            /// Identifies the operation log whose AdditionalInfo receives the exported file name
            /// after a save-to-folder export.
            /// </summary>
            public int OperationLogId { get; set; }
            /// <summary>
            /// Becomes OperationContext2, whose BoilerId supplies the boiler name used in every
            /// export file name.
            /// </summary>
            public OperationContextRequestBy2 Context { get; set; }
        }

        /// <summary>
        /// Arguments are the current local time, the boiler name and an extension, giving
        /// "DataLogging_&lt;yyyyMMdd-HHmmss&gt;_&lt;boiler name&gt;.csv" or ".zip". Names therefore
        /// have one-second resolution, and the boiler name is inserted unchanged.
        /// </summary>
        private const string CsvLogFileNameFormat = "DataLogging_{0:yyyyMMdd-HHmmss}_{1}.{2}";


        private string _csvLogPreview;
        private string _csvLogFilePath;
        private string _logInfoTitle;
        private string _logInfoDescription;
        private IMvxAsyncCommand _exportLogDataCommand;

        public IMvxAsyncCommand ExportLogDataCommand
        {
            get
            {
                // Created on first access, and the same instance is returned on every later get.
                _exportLogDataCommand = _exportLogDataCommand ?? new MvxAsyncCommand(ExportLogData);
                return _exportLogDataCommand;
            }
        }

        /// <summary>
        /// Set in Prepare and read only by the save-to-folder branch of ExportLogData.
        /// </summary>
        private int _operationLogId;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IFileSystemService _fileSystemService;
        private readonly ICompressService _compressService;
        private readonly IScopedStorageService _scopedStorageService;

        public string CsvLogPreview
        {
            get { return _csvLogPreview; }
            private set
            {
                // Equal text under ordinal comparison is ignored, so assigning the same preview
                // again raises no PropertyChanged; the other string properties follow the same
                // rule.
                if (string.Equals(_csvLogPreview, value, StringComparison.Ordinal))
                    return;
                _csvLogPreview = value;
                RaisePropertyChanged(() => CsvLogPreview);
            }
        }

        /// <summary>
        /// Source file for the preview and for every export helper; only Prepare sets it.
        /// </summary>
        public string CsvLogFilePath
        {
            get { return _csvLogFilePath; }
            private set
            {
                if (string.Equals(_csvLogFilePath, value, StringComparison.Ordinal))
                    return;
                _csvLogFilePath = value;
                RaisePropertyChanged(() => CsvLogFilePath);
            }
        }

        public string LogInfoTitle
        {
            get { return _logInfoTitle; }
            set
            {
                if (string.Equals(_logInfoTitle, value, StringComparison.Ordinal))
                    return;
                _logInfoTitle = value;
                RaisePropertyChanged(() => LogInfoTitle);
            }
        }
        
        public string LogInfoDescription
        {
            get { return _logInfoDescription; }
            set
            {
                if (string.Equals(_logInfoDescription, value, StringComparison.Ordinal))
                    return;
                _logInfoDescription = value;
                RaisePropertyChanged(() => LogInfoDescription);
            }
        }

        public DataLoggingLogDetailViewModel(IUserInteractionProvider userInteractionProvider, IFileSystemService fileSystemService, ICompressService compressService, IScopedStorageService scopedStorageService)
        {
            Title = GetLocalizedString("Title");

            _userInteractionProvider = userInteractionProvider;
            _fileSystemService = fileSystemService;
            _compressService = compressService;
            _scopedStorageService = scopedStorageService;
        }

        public void Prepare(Parameter param)
        {
            OperationContext2 = param.Context;
            // The division is done in double, so a Size of 1572864 gives 1.5 and 5242880 gives 5;
            // the localized format string decides the displayed precision.
            LogInfoTitle = string.Format(GetLocalizedString("CurrentLogExport"), param.Size/Math.Pow(2, 20));
            // Created is shown in local time; a DateTime of Unspecified kind is treated as UTC by
            // ToLocalTime.
            LogInfoDescription = string.Format(GetLocalizedString("CurrentLogDate"), param.Created.ToLocalTime());
            CsvLogFilePath = param.CsvLogFilePath;
            _operationLogId = param.OperationLogId;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // ReadBlockAsync keeps reading until 500 characters or end of stream, so a shorter
            // file shows its full text and an empty file gives an empty preview.
            using (var stream = _fileSystemService.OpenReadStream(CsvLogFilePath))
            {
                using (var reader = new StreamReader(stream))
                {
                    var previewblock = new char[500];
                    var readCount = await reader.ReadBlockAsync(previewblock, 0, previewblock.Length);
                    CsvLogPreview = new string(previewblock, 0, readCount);
                }
            }
        }

        public override async Task Close()
        {
            // Closes this view model through the navigation service.
            await _navigationService.Close(this);
        }

        private async Task ExportLogData()
        {
            // Without scoped storage the copies go to a file path, so write-external-storage
            // permission is requested first; if it is refused, the export ends without a message.
            if (!_scopedStorageService.UseScopedStorage())
            {
                if (!await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetWriteExternalStorage())
                    return;
            }

            // The item order fixes the switch cases below: 0 is mail, 1 is compressed mail, 2 is
            // save to folder. Cancelling yields no value.
            var exportActionIndex = await _userInteractionProvider.RadioButtonsDialogAsync(new List<RadioItem>
            {
                new RadioItem(GetLocalizedString("SendByMail")),
                new RadioItem(GetLocalizedString("SendByMailCompressed")),
                new RadioItem(GetLocalizedString("SaveToFileFolder"))
            }, LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel"));

            if (!exportActionIndex.HasValue)
                return;

            // Every branch must close this dialog: the copy helpers close it on success and on
            // failure, and the size check and default branch close it directly.
            var progressDialog = await _userInteractionProvider.LoadingDialogAsync();
            switch (exportActionIndex.GetValueOrDefault())
            {
                case 0:
                    // The raw CSV is refused above 20 * 1024 * 1024 = 20971520 bytes before any
                    // copy is made.
                    if (_fileSystemService.GetFileSize(CsvLogFilePath) > 20 * 1024 * 1024)
                    {
                        progressDialog.Close();
                        await _userInteractionProvider.MessageAsync(GetLocalizedString("FileToLarge"));
                        return;
                    }

                    // With scoped storage the file is copied under a document tree and attached by
                    // URI; otherwise it is copied into the private DataLogging folder and attached
                    // by path.
                    if (_scopedStorageService.UseScopedStorage())
                    {
                        var exportFileUri = await CopyCsvFileToUri(progressDialog);
                        // Null means no document tree was returned or the copy failed; the helper
                        // has already closed the dialog and, for a failed copy, shown the error.
                        if (exportFileUri == null)
                            return;
                        await _userInteractionProvider.ShowEmailEditorFromUri(string.Empty, exportFileUri, "text/csv");
                    }
                    else
                    {
                        var exportFilePath = await CopyCsvFile(_fileSystemService.GetPath(SystemFolderType.DocumentsPrivate, FileSystemNamesService.DataLoggingFolder), progressDialog);
                        if (exportFilePath == null)
                            return;

                        await _userInteractionProvider.ShowEmailEditor(string.Empty, exportFilePath, "text/csv");
                    }
                    break;

                // The 20971520-byte limit is checked on the zip after compression, so a larger CSV
                // that compresses below it can still be mailed.
                case 1:
                    if (_scopedStorageService.UseScopedStorage())
                    {
                        var zipExportFileUri = await CopyCsvFileAndCompressToUri(progressDialog);
                        if (zipExportFileUri == null)
                            return;

                        if (_fileSystemService.GetUriSize(zipExportFileUri) > 20 * 1024 * 1024)
                        {
                            await _userInteractionProvider.MessageAsync(GetLocalizedString("FileToLarge"));
                            return;
                        }

                        await _userInteractionProvider.ShowEmailEditorFromUri(string.Empty, zipExportFileUri, "application/zip");
                    }
                    else
                    {
                        var zipExportFilePath = await CopyCsvFileAndCompress(_fileSystemService.GetPath(SystemFolderType.DocumentsPrivate, FileSystemNamesService.DataLoggingFolder), progressDialog);
                        if (zipExportFilePath == null)
                            return;

                        if (_fileSystemService.GetFileSize(zipExportFilePath) > 20 * 1024 * 1024)
                        {
                            await _userInteractionProvider.MessageAsync(GetLocalizedString("FileToLarge"));
                            return;
                        }

                        await _userInteractionProvider.ShowEmailEditor(string.Empty, zipExportFilePath, "application/zip");
                    }
                    break;

                // The copied file's name is taken from the URI or path, shown to the user, and
                // stored in the operation log.
                case 2:
                    string exportFileName = null;
                    if (_scopedStorageService.UseScopedStorage())
                    {
                        var exportFileUri = await CopyCsvFileToUri(progressDialog);
                        if (exportFileUri != null)
                            exportFileName = _fileSystemService.GetFileNameFromUri(exportFileUri);
                    }
                    else
                    {
                        var exportFilePath = await CopyCsvFile(_fileSystemService.GetPath(SystemFolderType.DocumentsPrivate, FileSystemNamesService.DataLoggingFolder), progressDialog);
                        if (exportFilePath != null)
                            exportFileName = Path.GetFileName(exportFilePath);
                    }
                    // A failed copy or a missing document tree leaves the name null, so no success
                    // message is shown and the log is not updated.
                    if (exportFileName == null)
                        return;

                    await _userInteractionProvider.MessageAsync(string.Format(GetLocalizedString("ExportToFileSuccessfulMessage"), exportFileName));

                    //Write exported CSV filename to OperationLog.AdditionalInfo field
                    var operationLog = DomainStorage.ServiceReports.GetOperationLog(_operationLogId);
                    // Replaces any earlier AdditionalInfo value rather than appending to it.
                    operationLog.AdditionalInfo = exportFileName;
                    DomainStorage.ServiceReports.InsertOrUpdateOperationLog(operationLog);
                    break;

                default:
                    // No fourth item exists, so this case only closes the dialog.
                    progressDialog.Close();
                    break;
            }
        }

        /// <summary>
        /// Copies the CSV into destPath under a freshly formatted name and returns the full path.
        /// Any exception from the copy closes the dialog, shows a localized error and returns null.
        /// </summary>
        private async Task<string> CopyCsvFile(string destPath, IDialog progressDialog)
        {
            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);
            var filePath = Path.Combine(destPath, string.Format(CsvLogFileNameFormat, DateTime.Now, boiler.Name, "csv"));
            try
            {
                await _fileSystemService.CopyFile(CsvLogFilePath, filePath);
                progressDialog?.Close();
                return filePath;
            }
            catch
            {
                progressDialog?.Close();
                await _userInteractionProvider.MessageAsync(GetLocalizedString("CannotCreateDataLoggingFile"));
                return null;
            }
        }

        /// <summary>
        /// Asks the scoped storage service for a document tree, creates a text/csv file in it and
        /// copies the CSV into it, returning the new file's URI.
        /// </summary>
        private async Task<string> CopyCsvFileToUri(IDialog progressDialog)
        {
            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);
            var parentTreeUri = await _scopedStorageService.GetDocumentTree(false);
            // A null tree closes the dialog and returns null without any message.
            if (parentTreeUri != null)
            {
                var fileName = string.Format(CsvLogFileNameFormat, DateTime.Now, boiler.Name, "csv");
                var exportFileUri = _fileSystemService.CreateFile(parentTreeUri, fileName, "text/csv");

                try
                {
                    await _fileSystemService.CopyFileToUri(CsvLogFilePath, exportFileUri);
                    progressDialog?.Close();
                    return exportFileUri;
                }
                catch
                {
                    progressDialog?.Close();
                    await _userInteractionProvider.MessageAsync(GetLocalizedString("CannotCreateDataLoggingFile"));
                    return null;
                }
            }
            progressDialog?.Close();
            return null;
        }

        /// <summary>
        /// Writes a zip into destPath that holds one entry, named like the CSV export, containing
        /// the log. The zip's full path is returned, or null after an error message.
        /// </summary>
        private async Task<string> CopyCsvFileAndCompress(string destPath, IDialog progressDialog)
        {
            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);
            var csvFileName = string.Format(CsvLogFileNameFormat, DateTime.Now, boiler.Name, "csv");
            var zipFileName = string.Format(CsvLogFileNameFormat, DateTime.Now, boiler.Name, "zip");
            var zipFilePath = Path.Combine(destPath, zipFileName);

            try
            {
                // The streams are disposed before the path is returned, so the caller's size check
                // sees the finished zip.
                using (var fileReadStream = _fileSystemService.OpenReadStream(CsvLogFilePath))
                using (var fileWriteStream = _fileSystemService.OpenWriteStream(zipFilePath))
                {
                    // The entry name inside the archive is the csv-formatted name, while the
                    // archive itself gets the zip-formatted name.
                    await _compressService.CreateZipFromFile(fileReadStream, fileWriteStream, csvFileName);
                }

                progressDialog?.Close();
                return zipFilePath;
            }
            catch
            {
                progressDialog?.Close();
                await _userInteractionProvider.MessageAsync(GetLocalizedString("CannotCreateDataLoggingFile"));
                return null;
            }
        }

        /// <summary>
        /// Zip variant of CopyCsvFileToUri: creates an application/zip file in the chosen document
        /// tree and writes the archive through a stream opened on its URI.
        /// </summary>
        private async Task<string> CopyCsvFileAndCompressToUri(IDialog progressDialog)
        {
            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);
            var parentTreeUri = await _scopedStorageService.GetDocumentTree(false);
            if (parentTreeUri != null)
            {
                var csvFileName = string.Format(CsvLogFileNameFormat, DateTime.Now, boiler.Name, "csv");
                var zipFileName = string.Format(CsvLogFileNameFormat, DateTime.Now, boiler.Name, "zip");
                // This URI string is used both to open the write stream and as the return value.
                var zipUriString = _fileSystemService.CreateFile(parentTreeUri, zipFileName, "application/zip");

                try
                {
                    using (var fileReadStream = _fileSystemService.OpenReadStream(CsvLogFilePath))
                    using (var fileWriteStream = _fileSystemService.OpenWriteStreamFromUri(zipUriString))
                    {
                        await _compressService.CreateZipFromFile(fileReadStream, fileWriteStream, csvFileName);
                    }

                    progressDialog?.Close();
                    return zipUriString;
                }
                catch
                {
                    progressDialog?.Close();
                    await _userInteractionProvider.MessageAsync(GetLocalizedString("CannotCreateDataLoggingFile"));
                    return null;
                }
            }
            // Reached only when no document tree was returned; the dialog is closed and null is
            // returned without a message.
            progressDialog?.Close();
            return null;
        }
    }
}
