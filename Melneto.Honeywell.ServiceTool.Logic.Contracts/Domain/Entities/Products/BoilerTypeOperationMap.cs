/*
 * Link row pairing a boiler type with an operation by ids only, without navigation properties.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerTypeOperationMap : ProductBaseEntity
{
    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ForeignKey(typeof(Operation))]
    public int OperationId { get; set; }

}
