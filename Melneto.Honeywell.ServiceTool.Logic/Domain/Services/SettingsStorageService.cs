using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Newtonsoft.Json;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain.Services
{
    /// <summary>
    /// Typed wrapper over the key/value settings store. Each property is stored under its own name,
    /// so renaming a property leaves values saved under the old name unread.
    /// </summary>
    public class SettingsStorageService : ISettingsStorageService
    {
        public const string DefaultLanguage = "en-US";
        public const string DefaultComboxHostUrl = "http://127.0.0.1:8080/";
        private const char separator = ';';

        private readonly ISettingsStorageInternalService _settings;

        public SettingsStorageService(ISettingsStorageInternalService settings)
        {
            _settings = settings;
        }

        public string CurrentLanguage {
            get
            {
                string res = _settings.GetValue<string>(nameof(CurrentLanguage), null);

                // Empty or whitespace means unset. A default is then chosen and written back, so
                // later reads keep that language even if the UI culture changes.
                if (string.IsNullOrWhiteSpace(res))
                {
                    // This getter has a side effect: reading the property can write to storage.
                    CurrentLanguage = res = GetDefaultLanguage();
                }

                return res;
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(CurrentLanguage), value);
            }
        }
        
        public List<string> AvailableLanguages {
            get
            {
                // The list is stored as one ';'-joined string. An empty value falls back to every
                // supported language rather than to an empty list.
                string res = _settings.GetValue<string>(nameof(AvailableLanguages), null);

                List<string> lst = new List<string>();

                if (string.IsNullOrWhiteSpace(res))
                {
                    foreach (var lang in LocalizedStrings.SupportedLanguages)
                    {
                        lst.Add(lang.ToString());
                    }
                }
                else
                {
                    // Split keeps empty entries, e.g. "en-US;;de-DE" gives three items, the middle
                    // one empty.
                    lst.AddRange( res.Split(separator) ); 
                }

                return lst;
            }
            set
            {
                // Null or empty is saved as "", which the getter reads back as the full supported
                // list.
                if(value == null || value.Count < 1)
                {
                    _settings.AddOrUpdateValue(nameof(AvailableLanguages), "" );

                    return;
                }

                // Entries must not contain ';', or they come back as separate items on the next
                // read.
                string lst = string.Join(separator.ToString(), value);

                _settings.AddOrUpdateValue(nameof(AvailableLanguages), lst );
            }
        }

        public string JsonDbFilePath
        {
            get
            {
                return _settings.GetValue<string>(nameof(JsonDbFilePath), string.Empty);
            }
            set
            {
                // Null is stored as empty, so a cleared value and a never-set value read the same.
                _settings.AddOrUpdateValue(nameof(JsonDbFilePath), string.IsNullOrEmpty(value) ? string.Empty : value);
            }
        }

        public string? AppDatabaseCurrentPassword
        {
            get
            {
                return _settings.GetValue<string>(nameof(AppDatabaseCurrentPassword));
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(AppDatabaseCurrentPassword), value);
            }
        }

        public string? AppDatabaseBackupPassword
        {
            get
            {
                return _settings.GetValue<string>(nameof(AppDatabaseBackupPassword));
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(AppDatabaseBackupPassword), value);
            }
        }

        public DatabasePasswordConfiguration? DatabasePasswordConfiguration
        {
            get
            {
                try
                {
                    // Stored as JSON text. A missing or empty value gives null, and JSON that
                    // cannot be parsed is logged and also gives null instead of throwing.
                    var conf = _settings.GetValue<string>(nameof(DatabasePasswordConfiguration));

                    if(!string.IsNullOrEmpty(conf))
                    {
                        return JsonConvert.DeserializeObject<DatabasePasswordConfiguration>(conf);
                    }

                    return null;
                }
                catch (Exception ex)
                {
                    Logger.Logger.Log_Exception(ex);

                    return null;
                }
            }
            set
            {
                if(value == null)
                {
                    _settings.AddOrUpdateValue(nameof(DatabasePasswordConfiguration), value);

                    return;
                }

                string val = JsonConvert.SerializeObject(value);
                _settings.AddOrUpdateValue(nameof(DatabasePasswordConfiguration), val);
            }
        }

        public DatabasePasswordConfiguration? DatabasePasswordConfigurationBackup
        {
            get
            {
                try
                {
                    var conf = _settings.GetValue<string>(nameof(DatabasePasswordConfigurationBackup));
                    if (!string.IsNullOrEmpty(conf))
                    {
                        return JsonConvert.DeserializeObject<DatabasePasswordConfiguration>(conf);
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    Logger.Logger.Log_Exception(ex);
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    // Clearing stores an empty string, which the getter reads back as null.
                    _settings.AddOrUpdateValue(nameof(DatabasePasswordConfigurationBackup), string.Empty);
                    return;
                }
                string val = JsonConvert.SerializeObject(value);
                _settings.AddOrUpdateValue(nameof(DatabasePasswordConfigurationBackup), val);
            }
        }

        public int DatabaseConfigurationId
        {
            get
            {
                return _settings.GetValue<int>(nameof(DatabaseConfigurationId), 0);
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(DatabaseConfigurationId), value);
            }
        }

        public string ComboxHostUrl
        {
            get
            {
                return _settings.GetValue<string>(nameof(ComboxHostUrl), DefaultComboxHostUrl);
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(ComboxHostUrl), value);
            }
        }

        public bool DatabaseInitialized {
            get
            {
                return _settings.GetValue<bool>(nameof(DatabaseInitialized), false);
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(DatabaseInitialized), value);
            }
        }

        public bool DatabaseUpgradeInProgress
        {
            get
            {
                return _settings.GetValue<bool>(nameof(DatabaseUpgradeInProgress), false);
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(DatabaseUpgradeInProgress), value);
            }
        }

        public string? DatabaseUpgradeUserFilePath
        {
            get
            {
                return _settings.GetValue<string>(nameof(DatabaseUpgradeUserFilePath));
            }
            set
            {
                _settings.AddOrUpdateValue(nameof(DatabaseUpgradeUserFilePath), value);
            }
        }

        /// <summary>
        /// The UI culture's two-letter code is matched as a prefix, e.g. "de" picks the first entry
        /// starting with "de", such as "de-DE". No culture or no match falls back to en-US.
        /// </summary>
        private string GetDefaultLanguage()
        {
            string? currentDeviceLang = CultureInfo.CurrentUICulture?.TwoLetterISOLanguageName;

            if (!string.IsNullOrEmpty(currentDeviceLang))
            {
                // The first match wins, so the order of AvailableLanguages decides between
                // regional variants.
                string? defaultLang = AvailableLanguages.FirstOrDefault(x => x.StartsWith(currentDeviceLang, StringComparison.OrdinalIgnoreCase));

                if (!string.IsNullOrEmpty(defaultLang))
                {
                    return defaultLang;
                }
            }

            return DefaultLanguage;
        }

        /// <summary>
        /// Only the language and the initialised flag are exported; passwords, paths and the host
        /// URL are not included.
        /// </summary>
        public SerializableSettings GetSetttingsData()
        {
            return new SerializableSettings()
            {
                CurrentLanguage = this.CurrentLanguage,
                DatabaseInitialized = this.DatabaseInitialized,
            };
        }

        public void SetAllData(SerializableSettings settings)
        {
            // A null or blank language here makes the next read choose and store a default again.
            this.CurrentLanguage = settings.CurrentLanguage;
            this.DatabaseInitialized = settings.DatabaseInitialized;
        }
    }
}
