/*
 * Resolves a string for the requested language, falls back to the "en" row for the same key, and
 * finally to the key itself, so a non-null key never yields null.
 */
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Xamarin.Infrastructure.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;

namespace Melneto.Honeywell.ServiceTool.Database.Domain {
	
    public class DatabaseLocalizedStringStore : StoreBase<IServiceToolDbContext>, IDatabaseLocalizedStringStore {
        public string GetLocalizedString(string key, string language)
        {
            var ret = Context.LocalizedStrings.GetOne(s => s.Key == key && s.Language == language)?.Value;

            if (ret == null)
            {
	            ret = Context.LocalizedStrings.GetOne(s => s.Key == key && s.Language == "en")?.Value;
            }

            return ret ?? key;
        }
    }
}
