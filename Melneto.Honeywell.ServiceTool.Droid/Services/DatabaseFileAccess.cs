/*
 * Manages the app's database files, all of which sit in the local application data folder that the
 * injected file system service reports. Callers pass bare file names, and every method joins them
 * onto that folder before checking, deleting, copying or moving. Backup and restore follow the
 * same three steps: the existing destination is deleted, the method waits one second, then the
 * source file is copied for a backup or moved for a restore. If the source file is missing,
 * neither method does anything and no error is raised.
 */
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using System.IO;
using System.Threading.Tasks;

namespace Droid.Services
{
    public class DatabaseFileAccess : IDatabaseFileAccess
    {
        private readonly IFileSystemService _fileSystemService;

        /// <summary>
        /// Read again from the file system service on every access, so each path below is built
        /// from the folder it reports at that moment.
        /// </summary>
        public string DatabaseFolderLocation
        {
            get
            {
                return _fileSystemService.GetSystemFolderPath(SystemFolderType.LocalApplicationData);
            }
        }

        public DatabaseFileAccess(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public bool IsDatabaseFileExists(string databaseFilename)
        {
            return _fileSystemService.IsFileExists(Path.Combine(DatabaseFolderLocation, databaseFilename));
        }

        public void DeleteDatabaseFile(string databaseFilename)
        {
            _fileSystemService.DeleteFile(Path.Combine(DatabaseFolderLocation, databaseFilename));
        }

        /// <summary>
        /// Copies within the database folder, so the source file still exists afterwards; for
        /// example, a source of "a.db" and a destination of "a.bak" leaves both files.
        /// </summary>
        public async Task BackupDatabase(string sourceFileName, string destinationFileName)
        {
            Logger.Log_Action(this, "[backup database] (source file name: " + sourceFileName + ")");

            var fullSourceFileName = Path.Combine(DatabaseFolderLocation, sourceFileName);
            if (_fileSystemService.IsFileExists(fullSourceFileName))
            {
                Logger.Log_Action(this, "[backup database] deleting file (" + destinationFileName + ")...");
                _fileSystemService.DeleteFile(Path.Combine(DatabaseFolderLocation, destinationFileName));

                Logger.Log_Action(this, "[backup database] waiting...");
                // The copy starts only after this one-second wait, so the whole backup takes at
                // least a second when the source exists.
                await Task.Delay(1000);

                Logger.Log_Action(this, "[backup database] copying file...");
                await _fileSystemService.CopyFile(Path.Combine(DatabaseFolderLocation, sourceFileName), Path.Combine(DatabaseFolderLocation, destinationFileName));
            }
        }

        /// <summary>
        /// Unlike the backup, this moves the file, so after a successful restore the backup file no
        /// longer exists under its own name.
        /// </summary>
        public async Task RestoreDatabase(string backupFileName, string destinationFileName)
        {
            Logger.Log_Action(this, "[restore database] (backup file name: " + backupFileName + ")");

            var fullSourceFileName = Path.Combine(DatabaseFolderLocation, backupFileName);
            if (_fileSystemService.IsFileExists(fullSourceFileName))
            {
                Logger.Log_Action(this, "[restore database] deleting file (" + destinationFileName + ")...");
                _fileSystemService.DeleteFile(Path.Combine(DatabaseFolderLocation, destinationFileName));

                Logger.Log_Action(this, "[restore database] waiting...");
                await Task.Delay(1000);

                Logger.Log_Action(this, "[restore database] copying file...");
                _fileSystemService.MoveFile(Path.Combine(DatabaseFolderLocation, backupFileName), Path.Combine(DatabaseFolderLocation, destinationFileName));
            }
        }
    }
}
