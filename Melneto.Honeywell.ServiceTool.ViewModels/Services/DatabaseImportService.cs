/*
 * Replaces the working database with a signed database file at a given path. Before anything is
 * changed, the file's signature is checked against the public key, and an invalid file returns
 * SignatureNotValid. For a valid file, a running settings update is cancelled and the database
 * password configuration is copied to its backup. The database is then locked, production data is
 * backed up, and the database and production files are deleted. Finally the new path is stored in
 * JsonDbFilePath and Success is returned.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross.Navigation;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    internal class DatabaseImportService : IDatabaseImportService
    {
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly IInitializeDataService _initializeDataService;
        private readonly IFileSystemService _fileSystemService;
        private readonly ISecurityService _securityService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IEncryptionDecryptionProvider _encryptionDecryptionProvider;

        public DatabaseImportService(
            ISettingsStorageService settingsStorageService,
            IInitializeDataService initializeDataService,
            IFileSystemService fileSystemService,
            ISecurityService securityService,
            IMvxNavigationService navigationService,
            IEncryptionDecryptionProvider encryptionDecryptionProvider)
        {
            _settingsStorageService = settingsStorageService;
            _initializeDataService = initializeDataService;
            _fileSystemService = fileSystemService;
            _securityService = securityService;
            _navigationService = navigationService;
            _encryptionDecryptionProvider = encryptionDecryptionProvider;
        }

        /// <summary>
        /// settingsUpdater is optional; when it is null, no cancellation is attempted.
        /// </summary>
        public async Task<ImportResult> PerformImport(string dbPath, SettingsUpdater settingsUpdater = null)
        {
            var key = _initializeDataService.GetPublicKey();
            var bytes = await _fileSystemService.ReadAllBytes(dbPath);
            // The whole file is read into memory for verification; a failed check leaves settings
            // and files untouched.
            if (!_encryptionDecryptionProvider.VerifySignedDbFile(bytes, key))
            {
                return ImportResult.SignatureNotValid;
            }

            // Cancel a running settings update,
            // otherwise parallel write of settings gets a problem
            if (settingsUpdater != null)
            {
                await settingsUpdater.Cancel();
            }

            // Lock the DB
            _settingsStorageService.DatabasePasswordConfigurationBackup = _settingsStorageService.DatabasePasswordConfiguration;
            // The password configuration is copied to its backup just before locking, so it is
            // kept before the deletions below.
            _securityService.LockDatabase();
            await Task.Delay(1000); // Wait just a second for the database to close

            // Production data is backed up before any deletion, so a failure here stops the import
            // before files are removed.
            await _securityService.BackupProductionData();
            _securityService.DeleteDatabaseFile();
            await _securityService.DeleteProductionFiles();
            // The path is stored last, so if any earlier await throws, the exception propagates
            // and JsonDbFilePath keeps its previous value.
            _settingsStorageService.JsonDbFilePath = dbPath;
            return ImportResult.Success;
        }
    }
}
