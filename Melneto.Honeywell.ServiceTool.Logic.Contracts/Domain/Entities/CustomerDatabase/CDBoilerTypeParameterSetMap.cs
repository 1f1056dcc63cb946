/*
 * Declares a product entity that pairs a localized string key with an array of boiler type ids,
 * any of which may be null.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase
{
    public class CDBoilerTypeParameterSetMap : ProductBaseEntity
    {
        public string LocalizedStringKey { get; set; }

        public int?[] BoilerTypeIds { get; set; }
    }
}
