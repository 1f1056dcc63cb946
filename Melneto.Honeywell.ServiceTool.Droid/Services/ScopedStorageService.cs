/*
 * Each pick starts a system document activity with request code 50 and awaits a completion source.
 * ProcessMvxIntentResult completes that source with the returned URI string, or with null. A
 * picked database file is copied into the app data folder and its path returned. User data picks
 * return the URI itself. A chosen document tree gets persistable read and write permission and is
 * stored in the settings under DocumentTreeKey.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Base;

namespace Droid.Services
{
    /// <summary>
    /// Android 11 and later keep apps out of the shared storage: the user picks the files and the folder (document
    /// tree) the app reads and writes there, which come back as content URIs. The folder is kept in the settings
    /// </summary>
    public class ScopedStorageService : MvxAndroidTask, IScopedStorageService
    {
        private const int PickActivityRequestCode = 50;
        private const string DocumentTreeKey = "ScopedStorageDocumentTree";

        private readonly ISettingsStorageInternalService _settings;
        private readonly IFileSystemService _fileSystemService;
        private TaskCompletionSource<string> _taskCompletionSource;

        public ScopedStorageService(ISettingsStorageInternalService settings, IFileSystemService fileSystemService)
        {
            _settings = settings;
            _fileSystemService = fileSystemService;
        }

        public bool UseScopedStorage()
        {
            // Greater than Q (API 29) means API 30 and later.
            return Build.VERSION.SdkInt > BuildVersionCodes.Q;
        }

        /// <summary>The picked database file, copied into the app's files: the import reads it as a file, also at the next start</summary>
        public async Task<string> LoadDatabaseFile()
        {
            var document = await Pick(new Intent(Intent.ActionOpenDocument).SetType("*/*"));
            if (document == null)
            {
                return null;
            }

            // The copy always goes to the same path, and File.Create truncates any earlier copy.
            var path = _fileSystemService.GetPath(SystemFolderType.ApplicationData, FileSystemNamesService.CopyDatabaseFile);
            using (var input = _fileSystemService.OpenReadStreamFromUri(document))
            using (var output = System.IO.File.Create(path))
            {
                await input.CopyToAsync(output);
            }

            return path;
        }

        public Task<string> LoadUserDataFile()
        {
            return Pick(new Intent(Intent.ActionOpenDocument).SetType("application/zip"));
        }

        public Task<string> SaveUserDataFile(string fileNameSuggestion)
        {
            return Pick(new Intent(Intent.ActionCreateDocument).SetType("application/zip").PutExtra(Intent.ExtraTitle, fileNameSuggestion));
        }

        public async Task<string> GetDocumentTree(bool existingOnly = false)
        {
            var documentTree = _settings.GetValue<string>(DocumentTreeKey);
            // With no stored tree, the user is asked once; if they back out, the setting stays
            // unset and null is returned. existingOnly returns only what is stored, without
            // asking.
            if (documentTree == null && !existingOnly)
            {
                await ChangeDocumentTree();
                documentTree = _settings.GetValue<string>(DocumentTreeKey);
            }

            return documentTree;
        }

        public async Task ChangeDocumentTree()
        {
            var documentTree = await Pick(new Intent(Intent.ActionOpenDocumentTree));
            if (documentTree != null)
            {
                // A persistable grant keeps access to the tree across app restarts, which the
                // stored URI depends on.
                Application.Context.ContentResolver.TakePersistableUriPermission(Android.Net.Uri.Parse(documentTree),
                    ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                _settings.AddOrUpdateValue(DocumentTreeKey, documentTree);
            }
        }

        private Task<string> Pick(Intent intent)
        {
            // One pick at a time: each pick replaces the completion source that the next result
            // completes.
            _taskCompletionSource = new TaskCompletionSource<string>();
            StartActivityForResult(PickActivityRequestCode, intent);
            return _taskCompletionSource.Task;
        }

        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            if (result.RequestCode != PickActivityRequestCode)
            {
                return;
            }

            // Any result other than Ok, such as the user backing out, completes with null.
            // TrySetResult ignores a second result for the same source.
            _taskCompletionSource?.TrySetResult(result.ResultCode == Result.Ok ? result.Data?.Data?.ToString() : null);
        }
    }
}
