/*
 * Declares a product entity that stores a localized string value under a key, qualified by raw
 * dependent object type text and nullable dependent object ids.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase
{
    public class CDLocalizedString2D : ProductBaseEntity
    {
        public string Key { get; set; }

        public string DependentObjectTypeRaw { get; set; }

        public int?[] DependentObjectId { get; set; }

        public string Value { get; set; }
    }
}
