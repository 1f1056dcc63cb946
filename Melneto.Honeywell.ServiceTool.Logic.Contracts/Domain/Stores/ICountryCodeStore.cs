/*
 * Declares country code lookup by id or by name, as the whole collection, or as a sorted sequence.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface ICountryCodeStore
    {
        CountryCode GetCountryCode(int id);

        /// <summary>
        /// Returns a collection, so one name can match several codes or none.
        /// </summary>
        ICollection<CountryCode> GetCountryCodeByName(string name);

        ICollection<CountryCode> GetCountryCodes();

        IEnumerable<CountryCode> GetSortedCountries();
    }
}
