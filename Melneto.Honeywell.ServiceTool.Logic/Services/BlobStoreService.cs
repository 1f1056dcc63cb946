/*
 * Maps each blob storage mode to a system folder and forwards file operations there through the
 * file-system service. Reads and writes also pass the current app database password from settings.
 * Operations on a whole storage area use an empty relative path, so they address the mode's folder
 * itself. Clearing deletes that folder. Backup and restore swap it with a sibling folder named
 * with the "_backup" suffix, run on a thread-pool task, and do nothing when their source folder is
 * missing.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Services
{
    public class BlobStoreService : IBlobStoreService
    {
        /// <summary>
        /// Appended to the mode's folder path, so the backup folder sits next to the live one and
        /// at most one backup generation exists per mode.
        /// </summary>
        private const string BackupDatabaseFileSuffix = "_backup";

        private readonly IFileSystemService _fileSystemService;

        private readonly ISettingsStorageService _settingsStorageService;

        public BlobStoreService(IFileSystemService fileSystemService, ISettingsStorageService settingsStorageService)
        {
            _fileSystemService = fileSystemService;
            _settingsStorageService = settingsStorageService;
        }

        /// <summary>
        /// Resolves a path relative to the folder for the mode, or the folder itself when the path
        /// is empty. Any mode other than the three listed throws ArgumentException, which every
        /// public method inherits.
        /// </summary>
        private string GetBlobFilePath(BlobStorageMode blobStorageMode, string path)
        {
            switch (blobStorageMode)
            {
                case BlobStorageMode.AppData:
                    return _fileSystemService.GetPath(SystemFolderType.ProductDatabaseFiles, path);
                case BlobStorageMode.UserFiles:
                    return _fileSystemService.GetPath(SystemFolderType.UserDatabaseFiles, path);
                case BlobStorageMode.Temp:
                    return _fileSystemService.GetPath(SystemFolderType.Cache, path);
                default:
                    throw new ArgumentException();
            }
        }

        public bool FileExists(BlobStorageMode blobStorageMode, string path)
        {
            return _fileSystemService.IsFileExists(GetBlobFilePath(blobStorageMode, path));
        }

        public Task<byte[]> ReadAllBytes(BlobStorageMode blobStorageMode, string path)
        {
            // The password is read from settings on every call, so a changed password applies to
            // the next read or write without recreating this service.
            return _fileSystemService.ReadAllBytes(GetBlobFilePath(blobStorageMode, path),
                _settingsStorageService.AppDatabaseCurrentPassword);
        }

        public Task<string> ReadAllText(BlobStorageMode blobStorageMode, string path)
        {
            return _fileSystemService.ReadAllText(GetBlobFilePath(blobStorageMode, path),
                _settingsStorageService.AppDatabaseCurrentPassword);
        }

        public Task WriteAllBytes(BlobStorageMode blobStorageMode, string path, byte[] data)
        {
            return _fileSystemService.WriteAllBytes(GetBlobFilePath(blobStorageMode, path),
                _settingsStorageService.AppDatabaseCurrentPassword, data);
        }

        /// <summary>
        /// The stream overload forwards the dispose flag unchanged; with the default false the
        /// caller still owns and must dispose the stream.
        /// </summary>
        public Task WriteAllBytes(BlobStorageMode blobStorageMode, string path, Stream inputDataStream, bool disposeInputStream = false)
        {
            return _fileSystemService.WriteAllBytes(GetBlobFilePath(blobStorageMode, path),
                _settingsStorageService.AppDatabaseCurrentPassword, inputDataStream, disposeInputStream);
        }

        public Task ClearAll(BlobStorageMode blobStorageMode)
        {
            return Task.Run(() =>
            {
                // An invalid mode throws inside the task, so the ArgumentException surfaces when
                // the returned task is awaited rather than at the call.
                _fileSystemService.DeleteFolder(GetBlobFilePath(blobStorageMode, string.Empty));
            });
        }

        public DateTime GetFileModifiedTimeUtc(BlobStorageMode blobStorageMode, string path)
        {
            return _fileSystemService.GetFileModifiedTimeUtc(GetBlobFilePath(blobStorageMode, path));
        }

        public Task BackupStorage(BlobStorageMode blobStorageMode)
        {
            return Task.Run(() =>
            {
                var dbSrcPath = GetBlobFilePath(blobStorageMode, string.Empty);

                // With no live folder there is nothing to back up, and any existing backup is left
                // as it was.
                if (!_fileSystemService.IsFolderExists(dbSrcPath))
                {
                    return;
                }

                var dbBackupPath = dbSrcPath + BackupDatabaseFileSuffix;

                // An older backup is removed first so the move has a free target; after this step
                // the previous backup is gone for good.
                if (_fileSystemService.IsFolderExists(dbBackupPath))
                {
                    _fileSystemService.DeleteFolder(dbBackupPath);
                }

                // After the move the live folder no longer exists until something writes to this
                // mode again.
                _fileSystemService.MoveDirectory(dbSrcPath, dbBackupPath);
            });
        }

        public Task RestoreFromBackup(BlobStorageMode blobStorageMode)
        {
            return Task.Run(() =>
            {
                var dbDestPath = GetBlobFilePath(blobStorageMode, string.Empty);
                var dbBackupPath = dbDestPath + BackupDatabaseFileSuffix;

                // Without a backup the restore is a no-op and the current data stays in place.
                if (!_fileSystemService.IsFolderExists(dbBackupPath))
                {
                    return;
                }

                // Current data is discarded before the backup takes its place; once moved, the
                // backup folder no longer exists, so a second restore does nothing.
                if (_fileSystemService.IsFolderExists(dbDestPath))
                {
                    _fileSystemService.DeleteFolder(dbDestPath);
                }

                _fileSystemService.MoveDirectory(dbBackupPath, dbDestPath);
            });
        }
    }
}
