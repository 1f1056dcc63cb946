/*
 * Looks up a localized value by key and dependent object, returning the key itself when no row
 * matches.
 */
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain {

	public class DatabaseLocalizedString2DStore : StoreBase<IServiceToolDbContext>, IDatabaseLocalizedStrings2DStore {
		public string GetLocalizedStringKey(string key, DependentObjectTypes depObjType, int depObjId) {
			string depObjTypeText = null;
			string localizedValue = null;

			// For None, depObjTypeText is still null, so only rows with a null
			// DependentObjectTypeRaw match and DependentObjectId is not checked. Otherwise the
			// enum name and the id must both match.
			if (depObjType == DependentObjectTypes.None) {
				localizedValue = Context.LocalizedStrings2D.GetOne(s => s.Key == key && s.DependentObjectTypeRaw == depObjTypeText)?.Value;
			}else {
				depObjTypeText = depObjType.ToString();
				localizedValue = Context.LocalizedStrings2D.GetOne(s => s.Key == key && s.DependentObjectTypeRaw == depObjTypeText && s.DependentObjectId == depObjId)?.Value;
			}

			return localizedValue ?? key;
		}
	}
}
