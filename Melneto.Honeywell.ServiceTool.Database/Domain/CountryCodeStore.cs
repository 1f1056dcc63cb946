/*
 * Read-only lookups over the CountryCodes table: by id, by exact name, and full lists ordered by
 * Code or by Name.
 */
using System.Collections.Generic;
using System.Linq;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain {
    public class CountryCodeStore : StoreBase<IServiceToolDbContext>, ICountryCodeStore {
	    public CountryCode GetCountryCode(int id) => Context.CountryCodes.GetOne(id);

	    /// <summary>
	    /// The name match is plain equality and may return several rows or an empty list.
	    /// </summary>
	    public ICollection<CountryCode> GetCountryCodeByName(string name) => Context.CountryCodes.Query()
		    .Where(x => x.Name == name).ToList();

	    public ICollection<CountryCode> GetCountryCodes() => Context.CountryCodes.Query()
		    .ToList().OrderBy(x => x.Code).ToList();
	    
	    /// <summary>
	    /// Ordering happens in memory after ToList; unlike GetCountryCodes, the sorted sequence is
	    /// returned without a second ToList.
	    /// </summary>
	    public IEnumerable<CountryCode> GetSortedCountries() => Context.CountryCodes.Query()
		    .ToList().OrderBy(x => x.Name);
    }
}
