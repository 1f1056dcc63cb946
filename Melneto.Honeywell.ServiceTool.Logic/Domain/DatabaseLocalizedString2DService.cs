/*
 * Turns a text key plus a dependent object (type and id) into text in the app's language. A
 * per-object table first maps the key to a localized-string key, and the string table then
 * resolves that key for the two-letter language code. If no mapping exists, the key itself is
 * returned.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain
{
    public class DatabaseLocalizedString2DService : DomainServiceBase, IDatabaseLocalizedString2DService
    {
        /// <summary>
        /// Filled on the first read of CurrentLanguage and kept afterwards, so a later change to
        /// the language setting has no effect on this instance.
        /// </summary>
        private CultureInfo _currentLanguage;
        public CultureInfo CurrentLanguage => _currentLanguage ?? (_currentLanguage = new CultureInfo(_settingsStorageService.CurrentLanguage));

        private readonly ISettingsStorageService _settingsStorageService;

        public DatabaseLocalizedString2DService(IServiceToolDomainStorage domainStorage,
            ISettingsStorageService settingsStorageService) : base(domainStorage)
        {
            _settingsStorageService = settingsStorageService;
        }
        public string GetLocalizedString(string key, DependentObjectTypes depObjType, int depObjId)
        {
            if (DomainStorage == null || string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            // Looks up the per-object key for this exact (key, depObjType, depObjId) triple; a
            // null or empty result means no override exists.
            string locKey = DomainStorage.DatabaseLocalizedStrings2D.GetLocalizedStringKey(key, depObjType, depObjId);

            if(locKey?.Length > 0)
            {
                // The string table is keyed by the two-letter code, e.g. a setting of "de-DE"
                // looks up with "de".
                return DomainStorage.DatabaseLocalizedStrings.GetLocalizedString(locKey, CurrentLanguage.TwoLetterISOLanguageName);
            }

            // Falls back to the raw key rather than null, so callers still get displayable text.
            return key;
        }
    }
}
