/*
 * Looks up a localized string by key in the database string table, using the two-letter code of
 * the language currently stored in settings.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain
{
    public class DatabaseLocalizedStringService : DomainServiceBase, IDatabaseLocalizedStringService
    {
        private readonly ISettingsStorageService _settingsStorageService;

        public DatabaseLocalizedStringService(IServiceToolDomainStorage domainStorage,
            ISettingsStorageService settingsStorageService) : base(domainStorage)
        {
            _settingsStorageService = settingsStorageService;
        }
        public string GetLocalizedString(string key)
        {
            // A missing storage or a blank key yields null without querying anything.
            if (DomainStorage == null || string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            // The culture is built on every call, so a changed language setting applies at once;
            // an unknown culture name makes the CultureInfo constructor throw.
            return DomainStorage.DatabaseLocalizedStrings.GetLocalizedString(key, new CultureInfo(_settingsStorageService.CurrentLanguage).TwoLetterISOLanguageName);
        }
    }
}
