/*
 * Link row pairing a boiler type with a default parameter set by ids, without navigation
 * properties.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerTypeParameterSetMap : ProductBaseEntity
{
    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ForeignKey(typeof(DefaultParameterSet))]
    public int DefaultParameterSetId { get; set; }
}
