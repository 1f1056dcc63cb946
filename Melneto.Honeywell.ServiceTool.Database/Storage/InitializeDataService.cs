/*
 * Builds the app's local reference database from a signed, encrypted data package.
 * InitializeDataArchive picks the package: a local file named in settings, or an embedded asset
 * when no license file exists. It verifies the package's signature against an embedded public key
 * and unpacks it into an init_data_archive folder. DecryptAndInitializeDatabase then reads the
 * encrypted file from that folder and decrypts it with a password fetched through the combox
 * client. It unzips and deserializes the JSON into InitData and writes it to the database inside
 * one RunInTransaction call, ending by stamping the version that IsUpdateInitialDataNeeded
 * compares. When a local package path is set, failures fall back to restoring the backup database,
 * and progress is reported through InitProcessChanged as localization keys.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Common;
using Melneto.Honeywell.ServiceTool.Database.Common;
using Melneto.Honeywell.ServiceTool.Database.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Database.Storage
{
    public class InitializeDataService : IInitializeDataService
    {
        /// <summary>
        /// Name of the entry pulled out of the decrypted zip; its text is what ParseJsonData turns
        /// into InitData.
        /// </summary>
        private const string InitialDbJsonFileName = "initial_setup.json";
        /// <summary>
        /// Encrypted data file expected inside the extracted init_data_archive folder;
        /// LoadDatabaseJsonFile combines the two into a path under the root folder.
        /// </summary>
        private const string InitialFilePath = "initial_db.bin";
        /// <summary>
        /// Embedded resource name of the package used when no local path is configured and no
        /// license file exists.
        /// </summary>
        private const string InitialDataFilesPath = "Melneto.Honeywell.ServiceTool.Database.Assets.initial_db_license.bin";
        /// <summary>
        /// Embedded resource name of the key text used both to verify the package signature and to
        /// strip it.
        /// </summary>
        private const string PublicKeyFilePath = "Melneto.Honeywell.ServiceTool.Database.Assets.public.key";
        /// <summary>
        /// Configuration id treated as the default: it supplies the fallback boiler types, makes
        /// AvailableLanguages null, and must have at least one mapping in the data or
        /// InsertDataIntoDb throws.
        /// </summary>
        private const int DefaultDatabaseConfiguration = 0;

        private readonly IEncryptionDecryptionProvider _encryptionDecryptionProvider;
        private readonly ServiceToolDbContext _dbContext;
        private readonly ICompressService _compressService;
        private readonly IComboxClient _comboxClient;
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly IFileSystemService _fileSystemService;
        private readonly ISecurityService _securityService;
        private readonly LockingDbConnectionManager _dbConnectionManager;
        private readonly ILicenseService _licenseService;
        private List<System.Action> _dbInsertQueue;

        /// <summary>
        /// Handlers receive a localization key such as ParsingData or DatabaseFaulty, not display
        /// text, and during DecryptAndInitializeDatabase they are invoked from a thread-pool
        /// thread.
        /// </summary>
        public event EventHandler<InitializeDataEventArgs> InitProcessChanged;

        public InitializeDataService(ServiceToolDbContext dbContext,
            IEncryptionDecryptionProvider encryptionDecryptionProvider, ICompressService compressService,
            IComboxClient comboxClient, ISettingsStorageService settingsStorageService, IFileSystemService fileSystemService,
            ISecurityService securityService, ILicenseService licenseService,
            LockingDbConnectionManager dbConnectionManager)
        {
            _dbContext = dbContext;
            _encryptionDecryptionProvider = encryptionDecryptionProvider;
            _compressService = compressService;
            _comboxClient = comboxClient;
            _settingsStorageService = settingsStorageService;
            _fileSystemService = fileSystemService;
            _securityService = securityService;
            _dbConnectionManager = dbConnectionManager;
            _licenseService = licenseService;
            _dbInsertQueue = new List<System.Action>();
        }

        private void OnInitProcessChanged(string localizedMessageKey)
        {
            InitProcessChanged?.Invoke(this, new InitializeDataEventArgs(localizedMessageKey));
        }

        /// <summary>
        /// Version stamped into the Configurations row by UpdateDbVersion; changing it makes
        /// IsUpdateInitialDataNeeded return true for every database stamped with the old value.
        /// </summary>
        public int GetInitialDataVersion()
        {
            return 7;
        }

        public bool IsUpdateInitialDataNeeded()
        {
            // Any exception from the query is treated the same as a missing or outdated row, so
            // the method reports that an update is needed rather than throwing.
            try
            {
                var config = _dbContext.Configurations.Query().FirstOrDefault();

                // Only the first Configurations row is checked; an empty table and a different
                // version both mean the data must be rebuilt.
                if (config == null || config.DbVersion != GetInitialDataVersion())
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return true;
            }
        }

        public async Task InitializeDataArchive()
        {
            byte[] archive = null;
            // A configured JsonDbFilePath wins, and the previously extracted folder is deleted
            // before re-extraction. Otherwise the embedded asset is used only when
            // LicenseFileExists returns false. When neither applies, archive stays null and
            // nothing is extracted.
            if (!String.IsNullOrEmpty(_settingsStorageService.JsonDbFilePath))
            {
                archive = await LoadFileLocal(_settingsStorageService.JsonDbFilePath);
                _fileSystemService.DeleteFolder(_fileSystemService.GetPath(SystemFolderType.Root, "init_data_archive"));
            }
            else if (!_licenseService.LicenseFileExists())
            {
                // App has no license in SqLite DB -> extract from Assets
                archive = await LoadFile(InitialDataFilesPath);
            }

            if (archive != null)
            {
                var publicKey = GetPublicKey();

                if (!_encryptionDecryptionProvider.VerifySignedDbFile(archive, publicKey))
                {
                    Logger.Logger.Log_Action(this, "Database signature invalid, resetting");
                    // The retry is bounded: ResetDatabase sets JsonDbFilePath to null, so the
                    // recursive call takes the asset branch or does nothing, and a bad asset
                    // signature then reaches the throw below instead of recursing again.
                    if (!String.IsNullOrEmpty(_settingsStorageService.JsonDbFilePath))
                    {
                        Logger.Logger.Log_Action(this, "Restoring application database from backup.");
                        await ResetDatabase();
                        await InitializeDataArchive();
                        return;
                    }
                    else
                    {
                        Logger.Logger.Log_Action(this, "Database file might be faulty.");
                        throw new Exception("Database file might be faulty.");
                    }
                }
                else
                {
                    // file is valid -> remove signature block and continue
                    var dataArchive = _encryptionDecryptionProvider.StripSignature(archive, publicKey);
                    // Extracts the unsigned payload into init_data_archive, which is where
                    // LoadDatabaseJsonFile later looks for initial_db.bin, so this must run before
                    // DecryptAndInitializeDatabase.
                    await _compressService.ExtractZipFileToLocalStorageUniversal(dataArchive, "init_data_archive");
                }
            }
        }

        /// <summary>
        /// configurationSelected is passed through to InsertDataIntoDb unchanged; the returned task
        /// completes after the whole pipeline, or faults when a failure is rethrown.
        /// </summary>
        public Task DecryptAndInitializeDatabase(int configurationSelected)
        {
            // Password retrieval and AES decryption sit before the try block, so a combox failure
            // or a failed decryption faults the returned task directly, without the backup restore
            // below.
            return Task.Run(async () =>
            {
                DateTime overall = DateTime.Now;

                OnInitProcessChanged("GettingPassword");
                await Task.Delay(1000);
                var password = await LoadComboxPassword();

                OnInitProcessChanged("DecryptingDatabase");
                DateTime decryptionStart = DateTime.Now;
                var encryptedData = await LoadEncryptedData();
                // Decrypts with the password string from the combox; the result is treated as zip
                // bytes and unpacked in the next step.
                var initialData = _encryptionDecryptionProvider.DecryptAes(encryptedData, password);
                Logger.Logger.Log_Action(this, "DB DECRYPTION: " + (DateTime.Now - decryptionStart).TotalMilliseconds);

                try
                {
                    DateTime extract = DateTime.Now;
                    OnInitProcessChanged("ParsingData");
                    // Pulls initial_setup.json out of the decrypted zip and returns its text for
                    // ParseJsonData.
                    var json = await _compressService.ExtractZipFileToLocalStorage(initialData, InitialDbJsonFileName);
                    var data = ParseJsonData(json);
                    OnInitProcessChanged("FillingDatabase");
                    Logger.Logger.Log_Action(this, "DB EXTRACT: " + (DateTime.Now - extract).TotalMilliseconds);
                    DateTime insert = DateTime.Now;
                    // Every insert, including the version stamp at the end of InsertDataIntoDb,
                    // goes through this single RunInTransaction call.
                    _dbContext.RunInTransaction(() =>
                    {
                        InsertDataIntoDb(data, configurationSelected);
                    });
                    Logger.Logger.Log_Action(this, "DB INSERT: " + (DateTime.Now - insert).TotalMilliseconds);
                }
                catch (Exception ex)
                {
                    Logger.Logger.Log_Exception(ex);
                    Logger.Logger.Log_Action(this, "Database initialization FAILED!");
                    // With a local package path configured, the failure is swallowed: the backup
                    // is restored and the task completes normally, so callers see success and
                    // DeleteUserFiles is skipped. Without one, the exception is rethrown after the
                    // DatabaseFaulty message.
                    if (!String.IsNullOrEmpty(_settingsStorageService.JsonDbFilePath))
                    {
                        OnInitProcessChanged("DatabaseSwitchFailed");
                        await Task.Delay(2000);
                        Logger.Logger.Log_Action(this, "Restoring application database from backup.");
                        await ResetDatabase();
                        return;
                    }
                    else
                    {
                        OnInitProcessChanged("DatabaseFaulty");
                        await Task.Delay(2000);
                        Logger.Logger.Log_Action(this, "Database file might be faulty.");
                        throw;
                    }
                }

                // Reached only after a successful insert, because the restore branch above returns
                // before this line.
                await _securityService.DeleteUserFiles();
                Logger.Logger.Log_Action(this, "DB OVERALL: " + (DateTime.Now - overall).TotalMilliseconds);
            });
        }

        /// <summary>
        /// Swaps the password configuration back to its backup value, locks the database, restores
        /// production data from backup, clears JsonDbFilePath and unlocks with the current app
        /// password. Clearing the path is what stops InitializeDataArchive and
        /// DecryptAndInitializeDatabase from taking the local-package branch again.
        /// </summary>
        private async Task ResetDatabase()
        {
            // try to restore backup
            _settingsStorageService.DatabasePasswordConfiguration = _settingsStorageService.DatabasePasswordConfigurationBackup;
            _securityService.LockDatabase();
            await Task.Delay(1000);
            await _securityService.RestoreProductionDataFromBackup();

            // Only logged; a missing file does not stop the unlock below.
            var dbExists = _dbConnectionManager.IsDbFileExist();
            Logger.Logger.Log_Action(this, "Database file exists after restore: " + dbExists);
            _settingsStorageService.JsonDbFilePath = null;

            _securityService.UnlockDatabase(_settingsStorageService.AppDatabaseCurrentPassword);
            // Runs a query on the restored database and discards its result, so an exception
            // raised while reading it propagates from here to the caller.
            _dbContext.ServiceReports.Query().FirstOrDefault();
            return;
        }

        /// <summary>
        /// A null password throws; any other value, including an empty string, is returned
        /// unchanged and handed to DecryptAes.
        /// </summary>
        private async Task<string> LoadComboxPassword()
        {
            string password = await _comboxClient.GetDatabasePassword();

            if (password is null)
            {
                throw new Exception($"Unable to get database password from combox, communication error occured");
            }

            return password;
        }

        private async Task<byte[]> LoadEncryptedData()
        {
            // Reads the file unpacked by InitializeDataArchive; the path is built in
            // LoadDatabaseJsonFile.
            return await LoadDatabaseJsonFile();
        }

        private void DeleteAllNonExisting<T>(IRepository<T> repository, List<T> collection) where T : ProductBaseEntity, new()
        {
            var databaseIds = repository.Query().ToList().Select(x => x.Id);
            var jsonIds = collection.Select(x => x.Id);
            var idsToDelete = databaseIds.Except(jsonIds).Select(x => { var t = new T(); t.Id = x; return t; });

            repository.DeleteAll(idsToDelete);
        }

        private void DeleteAllNonExistingComRecipes(List<ComRecipe> collection)
        {
            var databaseComRecipes = _dbContext.ComRecipes.Query().ToList();

            foreach (var dbComRecipe in databaseComRecipes)
            {
                if (!collection.Contains(dbComRecipe))
                {
                    _dbContext.ComRecipes.Delete(dbComRecipe);
                }
            }
        }

        private void DeleteAllNonExistingLocalizedStrings(List<LocalizedString> collection)
        {
            var databaseLocalizedStrings = _dbContext.LocalizedStrings.Query().ToList();

            foreach (var dbLocalizedString in databaseLocalizedStrings)
            {
                if (!collection.Contains(dbLocalizedString))
                {
                    _dbContext.LocalizedStrings.Delete(dbLocalizedString);
                }
            }
        }

        private void DeleteAllNonExistingLocalizedStrings2D(List<LocalizedString2D> collection)
        {
            var databaseLocalizedStrings = _dbContext.LocalizedStrings2D.Query().ToList();

            foreach (var dbLocalizedString in databaseLocalizedStrings)
            {
                if (!collection.Contains(dbLocalizedString))
                {
                    _dbContext.LocalizedStrings2D.Delete(dbLocalizedString);
                }
            }
        }

        /// <summary>
        /// Plain bulk insert of the whole list; no existing rows are looked up or removed first.
        /// </summary>
        private void InsertDatabaseData<T>(IRepository<T> repository, List<T> collection) where T : IEntity, new()
        {
            repository.InsertRange(collection);
        }

        /// <summary>
        /// Inserts every recipe as one range; no existing row is looked up before inserting.
        /// </summary>
        private void InsertOrUpdateComRecipes(List<ComRecipe> collection)
        {
            _dbContext.ComRecipes.InsertRange(collection);
        }

        /// <summary>
        /// Upsert keyed on Key, DependentObjectTypeRaw, DependentObjectId and Language. A match
        /// sends the incoming item to Update, and anything else is inserted. Each item costs one
        /// lookup, so a list of n strings means n queries.
        /// </summary>
        private void InsertOrUpdateLocalizedStrings(List<LocalizedString> collection)
        {
            foreach (var item in collection)
            {
                if (_dbContext.LocalizedStrings.GetOne(s => s.Key == item.Key && s.DependentObjectTypeRaw == item.DependentObjectTypeRaw && s.DependentObjectId == item.DependentObjectId && s.Language == item.Language) != null)
                {
                    _dbContext.LocalizedStrings.Update(item);
                }
                else
                {
                    _dbContext.LocalizedStrings.Insert(item);
                }
            }
        }

        /// <summary>
        /// Same upsert as for LocalizedStrings, but the match ignores Language. The argument is the
        /// lazy sequence from CreateMaps, so its Ids are generated as this loop enumerates it.
        /// </summary>
        private void InsertOrUpdateLocalizedStrings2D(IEnumerable<LocalizedString2D> collection)
        {
            foreach (var item in collection)
            {
                if (_dbContext.LocalizedStrings2D.GetOne(s => s.Key == item.Key && s.DependentObjectTypeRaw == item.DependentObjectTypeRaw && s.DependentObjectId == item.DependentObjectId) != null)
                {
                    _dbContext.LocalizedStrings2D.Update(item);
                }
                else
                {
                    _dbContext.LocalizedStrings2D.Insert(item);
                }
            }
        }

        /// <summary>
        /// Example: with mappings for configuration 2 naming boiler types 4 and 9, only those two
        /// BoilerTypes are returned. With an empty list, the types mapped to configuration 0 are
        /// returned instead.
        /// </summary>
        private List<BoilerType> GetSelectedBoilerTypes(InitData data, List<DatabaseConfigurationMapping> mappingsForConfiguration)
        {
            if (mappingsForConfiguration.Any())
            {
                return data.BoilerTypes
                    .Where(x => mappingsForConfiguration.Select(c => c.BoilerTypeId).Contains(x.Id)).ToList();
            }
            else // If no configuration selected, default is used
            {
                return data.BoilerTypes
                    .Where(x => data.DatabaseConfigurationMappings.Where(c => c.ConfigurationId == DefaultDatabaseConfiguration).Select(c => c.BoilerTypeId).Contains(x.Id)).ToList();
            }
        }

        private void InsertDataIntoDb(InitData data, int configurationSelected)
        {
            if (_dbContext == null)
            {
                throw new InvalidOperationException("_context cannot be null");
            }

            // Probes the BoilerBrands table; any exception is taken as the schema being absent,
            // and CreateDatabase is called before inserting.
            try
            {
                _dbContext.BoilerBrands.Query().ToList();
            }
            catch
            {
                _dbContext.CreateDatabase();
            }

            var mappingConfig = new CustomerDatabaseMappingConfig();

            // Mappings and properties for every configuration are stored, not only those of the
            // selected one.
            InsertDatabaseData(_dbContext.DatabaseConfigurationMappings, data.DatabaseConfigurationMappings);
            InsertDatabaseData(_dbContext.DatabaseConfigurationProperties, data.DatabaseConfigurationProperties);

            // Example: configuration 3 lists languages de and en while the current language is fr;
            // AvailableLanguages becomes [de, en] and CurrentLanguage is cleared to an empty
            // string. The default configuration stores null instead.
            if (configurationSelected != DefaultDatabaseConfiguration)
            {
                var availableLanguages = data.DatabaseConfigurationLanguages.Where(x => x.ConfigurationId == configurationSelected)
                    .Select(x => x.Language).ToList();
                _settingsStorageService.AvailableLanguages = availableLanguages;

                if (!availableLanguages.Contains(_settingsStorageService.CurrentLanguage))
                {
                    _settingsStorageService.CurrentLanguage = "";
                }
            }
            else
            {
                _settingsStorageService.AvailableLanguages = null;
            }

            // Only BoilerTypes are filtered by configuration; the tables after this are written in
            // full. A non-default configuration with no mappings falls back to the default types
            // through GetSelectedBoilerTypes, while the default itself throws when it has none.
            if (configurationSelected != DefaultDatabaseConfiguration)
            {
                var mappingsForConfiguration = data.DatabaseConfigurationMappings.Where(x => x.ConfigurationId == configurationSelected).ToList();

                var boilerTypesForConfiguration = GetSelectedBoilerTypes(data, mappingsForConfiguration.ToList());

                InsertDatabaseData(_dbContext.BoilerTypes, boilerTypesForConfiguration);
            }
            else
            {
                var mappingsForConfiguration = data.DatabaseConfigurationMappings.Where(x => x.ConfigurationId == DefaultDatabaseConfiguration).ToList();
                if (!mappingsForConfiguration.Any())
                {
                    throw new Exception("Default configuration is missing.");
                }

                var boilerTypesForConfiguration = GetSelectedBoilerTypes(data, mappingsForConfiguration.ToList());

                InsertDatabaseData(_dbContext.BoilerTypes, boilerTypesForConfiguration);
            }

            InsertDatabaseData(_dbContext.BoilerBrands, data.BoilerBrands);
            InsertDatabaseData(_dbContext.ComboxFirmwares, data.ComboxFirmwares);
            InsertDatabaseData(_dbContext.EndDevices, data.EndDevices);
            InsertDatabaseData(_dbContext.BoilerTypeEndDeviceMaps, data.BoilerTypeEndDeviceMaps);
            InsertDatabaseData(_dbContext.EndDeviceFirmwares, data.EndDeviceFirmwares);
            InsertDatabaseData(_dbContext.CountryCodes, data.CountryCodes);
            InsertDatabaseData(_dbContext.Operations, data.Operations);
            InsertDatabaseData(_dbContext.BoilerTypeOperationMaps, data.BoilerTypeOperationMaps);
            InsertDatabaseData(_dbContext.Sections, data.Sections);
            // Section-action maps are sorted by Order before insert, so entries with Order 0,
            // turned into Int32.MaxValue by CreateMaps, come last.
            InsertDatabaseData(_dbContext.SectionActionMaps, CreateMaps(data.Actions).OrderBy(x => x.Order).ToList());

            // Actions, and the enums below, are converted from their JSON shape with the mapper of
            // CustomerDatabaseMappingConfig before insert.
            var actions = mappingConfig.Mapper.Map<List<Logic.Contracts.Domain.Entities.Products.Action>>(data.Actions);
            InsertDatabaseData(_dbContext.Actions, actions);

            var parameterValueEnums = mappingConfig.Mapper.Map<List<ParameterValueEnum>>(data.ParameterValueEnums);
            InsertDatabaseData(_dbContext.ParameterValueEnums, parameterValueEnums);

            // Runs after the enums are inserted and copies each enum's Id onto its choices, so the
            // flattened choice list written next refers back to its parent enum.
            foreach (var item in parameterValueEnums)
            {
                foreach (var choice in item.ParameterValueEnumChoices)
                {
                    choice.ParameterValueEnumId = item.Id;
                }
            }

            InsertDatabaseData(_dbContext.ParameterValueEnumChoices, parameterValueEnums.SelectMany(x => x.ParameterValueEnumChoices).ToList());

            InsertDatabaseData(_dbContext.ParameterBoilerTypeMaps, CreateMaps(data.ParameterBoilerTypeMaps).ToList());
            InsertDatabaseData(_dbContext.DefaultParameters, CreateMaps(data.DefaultParameters).ToList());
            InsertOrUpdateComRecipes(data.ComRecipes);
            InsertDatabaseData(_dbContext.Parameters, data.Parameters);
            // Both lines read the same BoilerTypeParameterSetMaps: CreateList writes the sets
            // themselves and CreateMaps writes their boiler-type links.
            InsertDatabaseData(_dbContext.DefaultParameterSets, CreateList(data.BoilerTypeParameterSetMaps).ToList());
            InsertDatabaseData(_dbContext.BoilerTypeParameterSetMaps, CreateMaps(data.BoilerTypeParameterSetMaps).ToList());

            InsertOrUpdateLocalizedStrings(data.LocalizedStrings);

            InsertOrUpdateLocalizedStrings2D(CreateMaps(data.LocalizedStrings2D));

            InsertDatabaseData(_dbContext.ErrorCodes, data.ErrorCodes);
            InsertDatabaseData(_dbContext.BoilerTypeErrorCodeMaps, data.BoilerTypeErrorCodeMaps);
            InsertDatabaseData(_dbContext.HomescreenButtons, data.HomescreenButtons);
            InsertDatabaseData(_dbContext.HomescreenButtonMappings, data.HomescreenButtonMappings);

            InsertDatabaseData(_dbContext.Passwords, data.Passwords);

            // Manuals are written only when both lists are non-null and non-empty. Mappings are
            // filtered to the selected configuration, then only files referenced by a remaining
            // mapping are kept; mappings naming manuals 5 and 8 keep just files 5 and 8.
            if (data.ManualOperationMappings?.Count > 0 && data.ManualFiles?.Count > 0)
            {
                data.ManualOperationMappings = data.ManualOperationMappings
                .Where(x => x.ConfigurationId == configurationSelected).ToList();

                data.ManualFiles = data.ManualFiles.Where(x => data.ManualOperationMappings.Count(y => y.ManualId == x.Id) > 0).ToList();

                InsertDatabaseData(_dbContext.Manuals, data.ManualFiles);
                InsertDatabaseData(_dbContext.ManualOperationMappings, data.ManualOperationMappings);
            }

            // Last step, so the version is stamped only after every insert above has returned
            // without throwing.
            UpdateDbVersion();
        }

        /// <summary>
        /// Flattens each parameter's set-id list into one row per set; a parameter with sets [1, 4]
        /// and value 30 yields two rows with the same ParameterId and value.
        /// </summary>
        private IEnumerable<DefaultParameter> CreateMaps(List<CDDefaultParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                foreach (var item in parameter.DefaultParameterSetIds)
                {
                    yield return new DefaultParameter
                    {
                        ParameterId = parameter.ParameterId,
                        DefaultParameterSetId = item,
                        Value = parameter.Value,
                    };
                }
            }
        }

        /// <summary>
        /// Yields one DefaultParameterSet per entry, reusing the entry's Id and string key.
        /// </summary>
        private IEnumerable<DefaultParameterSet> CreateList(List<CDBoilerTypeParameterSetMap> parameterSets)
        {
            foreach (var item in parameterSets)
            {
                yield return new DefaultParameterSet
                {
                    Id = item.Id,
                    LocalizedStringKey = item.LocalizedStringKey,
                };
            }
        }

        /// <summary>
        /// Ids run from 1 across all sets and count only yielded rows. Set A with BoilerTypeIds [3,
        /// null, 5] and set B with [7] give Ids 1, 2, 3 for (A,3), (A,5), (B,7), with nulls
        /// skipped. Because the sequence is lazy, numbering restarts at 1 on each enumeration.
        /// </summary>
        private IEnumerable<BoilerTypeParameterSetMap> CreateMaps(List<CDBoilerTypeParameterSetMap> parameterSets)
        {
            var count = 0;
            foreach (var parameterSet in parameterSets)
            {
                foreach (var item in parameterSet.BoilerTypeIds)
                {
                    if (item.HasValue)
                    {
                        yield return new BoilerTypeParameterSetMap
                        {
                            Id = (++count),
                            DefaultParameterSetId = parameterSet.Id,
                            BoilerTypeId = item.Value,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// A null DependentObjectId list gives one row without a dependent object; a list such as
        /// [10, 11] gives one row per id sharing key and value. Ids run from 1 in yield order
        /// across all key sets.
        /// </summary>
        private IEnumerable<LocalizedString2D> CreateMaps(List<CDLocalizedString2D> keySets)
        {
            var count = 0;
            foreach (var keySet in keySets)
            {
                if (keySet.DependentObjectId == null)
                {
                    yield return new LocalizedString2D
                    {
                        Id = ++count,
                        Key = keySet.Key,
                        Value = keySet.Value,
                    };
                }
                else
                {
                    foreach (var item in keySet.DependentObjectId)
                    {
                        yield return new LocalizedString2D
                        {
                            Id = ++count,
                            Key = keySet.Key,
                            DependentObjectTypeRaw = keySet.DependentObjectTypeRaw,
                            DependentObjectId = item,
                            Value = keySet.Value,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Expands each boiler type's parameter list into one row per parameter id, all carrying
        /// the same BoilerTypeId.
        /// </summary>
        private IEnumerable<ParameterBoilerTypeMap> CreateMaps(List<CDParameterBoilerTypeMap> maps)
        {
            foreach (var map in maps)
            {
                foreach (var item in map.ParameterIds)
                {
                    yield return new ParameterBoilerTypeMap
                    {
                        BoilerTypeId = map.BoilerTypeId,
                        ParameterId = item,
                    };
                }
            }
        }

        /// <summary>
        /// SectionIds and Orders are paired by index, so Orders needs at least as many entries as
        /// SectionIds or the indexer throws. An order of 0 becomes Int32.MaxValue; SectionIds [2,
        /// 6] with Orders [0, 1] give (2, MaxValue) and (6, 1).
        /// </summary>
        private IEnumerable<SectionActionMap> CreateMaps(List<CDAction> actions)
        {
            foreach (var action in actions)
            {
                for (int i = 0; i < action.SectionIds.Length; i++)
                {
                    yield return new SectionActionMap
                    {
                        ActionId = action.Id,
                        SectionId = action.SectionIds[i],
                        Order = action.Orders[i] == 0 ? Int32.MaxValue : action.Orders[i]
                    };
                }
            }
        }

        /// <summary>
        /// Updates the first Configurations row, or inserts one when the table is empty, so a call
        /// never adds a row when one already exists.
        /// </summary>
        public void UpdateDbVersion()
        {
            var config = _dbContext.Configurations.Query().FirstOrDefault();

            if (config == null)
            {
                _dbContext.Configurations.Insert(new Configuration()
                {
                    DbVersion = GetInitialDataVersion(),
                });
            }
            else
            {
                config.DbVersion = GetInitialDataVersion();
                _dbContext.Configurations.Update(config);
            }
        }

        /// <summary>
        /// Reads an embedded resource from this class's assembly by its manifest resource name.
        /// </summary>
        private async Task<byte[]> LoadFile(string filePath)
        {
            return await AssemblyFileAccess.ReadFileDataAsync(typeof(InitializeDataService).GetTypeInfo().Assembly, filePath);
        }

        private async Task<byte[]> LoadFileLocal(string filePath)
        {
            return await _fileSystemService.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Resolves init_data_archive/initial_db.bin under the root folder, which is where
        /// InitializeDataArchive extracts the package.
        /// </summary>
        private async Task<byte[]> LoadDatabaseJsonFile()
        {
            string initFilePath = Path.Combine("init_data_archive", InitialFilePath);
            initFilePath = _fileSystemService.GetPath(SystemFolderType.Root, initFilePath);

            return await _fileSystemService.ReadAllBytes(initFilePath);
        }

        public InitData ParseJsonData(string json)
        {
            return JsonConvert.DeserializeObject<InitData>(json);
        }

        /// <summary>
        /// The returned text is passed unchanged to both VerifySignedDbFile and StripSignature.
        /// </summary>
        public string GetPublicKey()
        {
            return AssemblyFileAccess.ReadFileAllText(typeof(InitializeDataService).GetTypeInfo().Assembly, PublicKeyFilePath);
        }
    }
}
