/*
 * Looks up UI strings in embedded resource tables, choosing the table by the two-letter language
 * of the culture returned by CurrentCultureFactory. GetString swaps the cached ResourceManager
 * whenever that language changes, and the named properties route through it. CurrentCultureFactory
 * must be assigned before the first lookup.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Melneto.Honeywell.ServiceTool.Localization
{
    public static class LocalizedStrings
    {
        public static string CurrentLanguageCode { get; private set; }


        private const string LocalizationResourcesFileLocation = "Melneto.Honeywell.ServiceTool.Localization.AppResources";
        public static Func<CultureInfo> CurrentCultureFactory;

        private static ResourceManager _resourceManager;

        public static string GetString(string key)
        {
            var currentCultureLanguageCode = CurrentCultureFactory()?.TwoLetterISOLanguageName;

            // The comparison ignores case, so a new manager is built only when the language
            // actually changes.
            if (!string.Equals(currentCultureLanguageCode, CurrentLanguageCode, StringComparison.OrdinalIgnoreCase))
            {
                Assembly assembly = typeof(LocalizedStrings).GetTypeInfo().Assembly;
                CurrentLanguageCode = currentCultureLanguageCode;

                // For example, it-IT gives "it", so the base name becomes "...AppResources_it",
                // while "en" uses the unsuffixed table.
                _resourceManager = currentCultureLanguageCode == "en"
                    ? new ResourceManager(LocalizationResourcesFileLocation, assembly)
                    : new ResourceManager($"{LocalizationResourcesFileLocation}_{currentCultureLanguageCode}", assembly);
            }

            // A missing key comes back wrapped in exclamation marks, such as "!Loading!".
            return _resourceManager.GetString(key) ?? $"!{key}!";
        }

        /// <summary>
        /// The property name doubles as the resource key.
        /// </summary>
        public static string Loading => GetString(nameof(Loading));

        public static string NotAvailable => GetString(nameof(NotAvailable));

        public static readonly CultureInfo[] SupportedLanguages =
        {
            new CultureInfo("en-US"),
            new CultureInfo("it-IT"),
            new CultureInfo("tr-TR")
        };
    }
}
