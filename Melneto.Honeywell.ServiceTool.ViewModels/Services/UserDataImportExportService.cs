/*
 * Exports user data, photos and settings into one zip and imports such a zip back. Export first
 * deletes an export folder under local app data and stages everything there. It writes each photo
 * and its thumbnail under a photos subfolder, adds two indented JSON files, and zips the folder
 * into the output stream. Import extracts into an importData folder and requires both JSON files.
 * It copies extracted photos into local blob storage and checks compatibility, then replaces
 * settings and user data and publishes the current language. Inside their try blocks, both
 * directions report failure through their return value instead of throwing.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{

    public class UserDataImportExportService : IUserDataImportExportService
    {

        /// <summary>
        /// Gives userData_, then an eight-digit date, a dash, a six-digit 24-hour time from local
        /// time, then a dot and the suffix.
        /// </summary>
        private const string ExportFileNameFormat = "userData_{0:yyyyMMdd-HHmmss}.{1}";
        private const string exportFolderName = "export";
        private const string jsonBackupName = "jsonBackup.json";
        private const string jsonSettingsName = "settings.json";
        private const string photosFolderName = "photos";


        private IServiceToolDomainStorage _domainStorage;
        private readonly IFileSystemService _fileService;
        private readonly ICompressService _compressService;
        private readonly IBlobStoreService _blobStoreService;
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly IMvxMessenger _messenger;


        public UserDataImportExportService(IServiceToolDomainStorage domainStorage,
                                                IFileSystemService fileService,
                                                ICompressService compressService,
                                                IBlobStoreService blobStoreService,
                                                ISettingsStorageService settingsStorageService,
                                                IMvxMessenger messenger)
        {
            _domainStorage = domainStorage;
            _fileService = fileService;
            _compressService = compressService;
            _blobStoreService = blobStoreService;
            _settingsStorageService = settingsStorageService;
            _messenger = messenger;
        }


        public string GetFileSuffix()
        {
            return "zip";
        }

        public string GetNextFileName()
        {
            return string.Format(UserDataImportExportService.ExportFileNameFormat, System.DateTime.Now, GetFileSuffix());
        }

        public async Task<bool> PerformExport(string filePath)
        {
            // The stream is disposed once the awaited export returns, so the zip must be fully
            // written by then.
            using (var outputStraeam = _fileService.OpenWriteStream(filePath))
            {
                return await PerformExport(outputStraeam);
            }
        }

        public async Task<bool> PerformExport(Stream outputStream)
        {
            try
            {
                // 1. get user data
                // 2. export as json file
                // 3. Photo files copied into the photos folder.
                // 4. Serialzi settings and save as jsone file
                // 5. zip everything into one file
                // 6. Export zip file as stream

                // 1
                var allPhotos = _domainStorage.UserData.GetAllPhotos();

                UserData userData = _domainStorage.UserData.GetUserData();

                var folderPath = _fileService.GetPath(SystemFolderType.LocalAppData,exportFolderName);
                // Clears what a previous export left, so stale photos do not end up in the new
                // zip.
                _fileService.DeleteFolder(folderPath);

                var jsonBackupPath = Path.Combine(folderPath, jsonBackupName);
                var jsonSettingsPath = Path.Combine(folderPath, jsonSettingsName);


                // Each photo and its thumbnail are read from local blob storage by name and
                // written under the same names in the photos subfolder.
                foreach (var photo in allPhotos)
                {
                    var photoData = await _blobStoreService.ReadAllBytes(BlobStorageMode.Local, photo.Name);
                    var thumbnailData = await _blobStoreService.ReadAllBytes(BlobStorageMode.Local, photo.ThumbnailName);

                    await _fileService.WriteAllBytes(Path.Combine(folderPath, photosFolderName, photo.Name), photoData);
                    await _fileService.WriteAllBytes(Path.Combine(folderPath, photosFolderName, photo.ThumbnailName), thumbnailData);
                }


                await _fileService.WriteAllBytes(jsonBackupPath, Encoding.UTF8.GetBytes(GetJson(userData)));
                // Settings go into their own file, because import rejects a zip that lacks either
                // JSON file.
                await _fileService.WriteAllBytes(jsonSettingsPath,Encoding.UTF8.GetBytes(GetJson(_settingsStorageService.GetSetttingsData())));

                await _compressService.CreateZipFromFolder(folderPath, outputStream);

                return true;
            }
            catch
            {
                // An exception from any step is swallowed and shows only as false.
                return false;
            }
        }

        public async Task<ImportResult> PerformImport(string filePath)
        {
            // The file is opened with File.OpenRead and disposed after the import completes.
            using (var inputStream = File.OpenRead(filePath))
            {
                return await PerformImport(inputStream);
            }
        }

        public async Task<ImportResult> PerformImport(Stream inputStream)
        {
            string unzippedPath = _fileService.GetPath(SystemFolderType.LocalAppData, "importData");

            // This runs before the try block, so if it throws, the exception reaches the caller
            // instead of becoming ImportFailed.
            _fileService.DeleteFolder(unzippedPath);

            try
            {
                // The whole zip is read into memory before extraction.
                var fileBytes = await _fileService.ReadAllBytes(inputStream);

                await _compressService.ExtractZipFileToLocalStorageUniversal(fileBytes, unzippedPath);

                // Both JSON files must sit at the root of the zip. If either is missing, the
                // result is FileNotValid before anything is written.
                if (!_fileService.IsFileExists(Path.Combine(unzippedPath, jsonBackupName)))
                    return ImportResult.FileNotValid;
                if (!_fileService.IsFileExists(Path.Combine(unzippedPath, jsonSettingsName)))
                    return ImportResult.FileNotValid;

                var backupData = await _fileService.ReadAllBytes(Path.Combine(unzippedPath, jsonBackupName));
                fileBytes = await _fileService.ReadAllBytes(Path.Combine(unzippedPath, jsonSettingsName));


                UserData userData =
                    JsonConvert.DeserializeObject<UserData>(Encoding.UTF8.GetString(backupData,
                        0,
                        backupData.Length));

                SerializableSettings settings =
                    JsonConvert.DeserializeObject<SerializableSettings>(Encoding.UTF8.GetString(fileBytes,
                        0,
                        fileBytes.Length));

                // Photos are written to blob storage before the compatibility check, so a
                // DatabaseNotCompatible result still leaves the imported photos in local storage.
                if (_fileService.IsFolderExists(Path.Combine(unzippedPath,photosFolderName))){
                    foreach (var photo in _fileService.GetFiles(Path.Combine(unzippedPath, photosFolderName)))
                    {
                        var name = _fileService.GetFileName(photo);
                        var data = await _fileService.ReadAllBytes(photo);
                        await _blobStoreService.WriteAllBytes(BlobStorageMode.Local, name, data);
                    }

                }
                if (!_domainStorage.UserData.PerformImportChecks(userData))
                    return ImportResult.DatabaseNotCompatible;


                // Settings are applied before user data is replaced, so if delete or restore
                // throws, the new settings remain and the result is ImportFailed.
                _settingsStorageService.SetAllData(settings);

                // Existing configurations are captured before DeleteUserData and passed to
                // RestoreUserData together with the imported data.
                ICollection<Configuration> allConfigurationInDb = _domainStorage.UserData.GetAllConfigurations();
                _domainStorage.UserData.DeleteUserData();
                _domainStorage.UserData.RestoreUserData(userData, allConfigurationInDb);

                // CurrentLanguage is read after SetAllData has applied the imported settings.
                _messenger.Publish(new LanguageChangedMessage(this, _settingsStorageService.CurrentLanguage));


                return ImportResult.Success;
            }
            catch (System.Exception)
            {
                return ImportResult.ImportFailed;
            }
        }


        private string GetJson(object instance)
        {
            // Reference loops are ignored, so a property that points back into the graph is
            // skipped instead of making serialization throw.
            return JsonConvert.SerializeObject(instance, Formatting.Indented, new JsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            });
        }
    }
}
