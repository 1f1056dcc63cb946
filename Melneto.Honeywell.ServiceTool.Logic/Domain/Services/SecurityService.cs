using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Xamarin.Infrastructure.SqlCipher;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain.Services
{
    /// <summary>
    /// Opens and closes the ciphered database with the app password, and keeps that password where the login
    /// and the encrypted file storage read it. Backs up, restores and deletes the database and its files.
    /// </summary>
    public class SecurityService : ISecurityService
    {
        // PRAGMA cipher_license takes the key of a commercial SQLCipher build, which the app does not have:
        // an empty SQL string makes the statement do nothing.
        private const string NoCipherLicence = "''";

        private readonly LockingDbConnectionManager _dbConnectionManager;
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly IBlobStoreService _blobStoreService;

        public SecurityService(LockingDbConnectionManager dbConnectionManager, ISettingsStorageService settingsStorageService,
            IBlobStoreService blobStoreService)
        {
            _dbConnectionManager = dbConnectionManager;
            _settingsStorageService = settingsStorageService;
            _blobStoreService = blobStoreService;
        }

        public void LockDatabase()
        {
            _dbConnectionManager.LockDatabase();
        }

        public void UnlockDatabase(string password)
        {
            // The password is stored only after the unlock returns, so an unlock that throws
            // leaves the stored password as it was.
            _dbConnectionManager.UnlockDatabase(password, NoCipherLicence);
            _settingsStorageService.AppDatabaseCurrentPassword = password;
        }

        public void DeleteDatabaseFile()
        {
            _dbConnectionManager.DeleteDatabaseFile();
        }

        /// <summary>
        /// ProductFiles also covers its aliases such as ManualFiles and AppData, since they share
        /// one value.
        /// </summary>
        public Task DeleteProductionFiles()
        {
            return _blobStoreService.ClearAll(BlobStorageMode.ProductFiles);
        }

        /// <summary>
        /// UserFiles also covers its aliases Documents, Local and MaintenanceThumbnailImages.
        /// </summary>
        public Task DeleteUserFiles()
        {
            return _blobStoreService.ClearAll(BlobStorageMode.UserFiles);
        }

        public async Task BackupProductionData()
        {
            Logger.Logger.Log_Action(this, "Backing up the production data.");
            // The backup password is copied only after both the database and the files are backed
            // up; if either throws, the earlier backup password stays.
            await _dbConnectionManager.BackupDatabase();
            await _blobStoreService.BackupStorage(BlobStorageMode.ProductFiles);
            _settingsStorageService.AppDatabaseBackupPassword = _settingsStorageService.AppDatabaseCurrentPassword;
        }

        public async Task RestoreProductionDataFromBackup()
        {
            Logger.Logger.Log_Action(this, "Restoring the production data from the backup.");
            await _dbConnectionManager.RestoreDatabase();
            await _blobStoreService.RestoreFromBackup(BlobStorageMode.ProductFiles);
            // The restored database is the one backed up, encrypted with the password current at
            // that time, so that password becomes current again.
            _settingsStorageService.AppDatabaseCurrentPassword = _settingsStorageService.AppDatabaseBackupPassword;
        }
    }
}
