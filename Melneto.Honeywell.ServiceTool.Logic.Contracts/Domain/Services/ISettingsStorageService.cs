/*
 * Declares application settings as properties: language choices, the JSON database path, current
 * and backup passwords and password configurations, initialization and upgrade flags, the
 * configuration id and a host URL.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface ISettingsStorageService
    {
        string CurrentLanguage { get; set; }

        List<string> AvailableLanguages { get; set; }

        string JsonDbFilePath { get; set; }

        string AppDatabaseCurrentPassword { get; set; }

        string AppDatabaseBackupPassword { get; set; }

        DatabasePasswordConfiguration DatabasePasswordConfiguration { get; set; }

        DatabasePasswordConfiguration DatabasePasswordConfigurationBackup { get; set; }

        bool DatabaseInitialized { get; set; }

        bool DatabaseUpgradeInProgress { get; set; }

        string DatabaseUpgradeUserFilePath { get; set; }

        int DatabaseConfigurationId { get; set; }

        string ComboxHostUrl { get; set; }

        /// <summary>
        /// Returns all settings as one SerializableSettings object, and SetAllData takes an object
        /// of the same type to replace them in one call.
        /// </summary>
        SerializableSettings GetSetttingsData();

        void SetAllData(SerializableSettings settings);
    }
}
