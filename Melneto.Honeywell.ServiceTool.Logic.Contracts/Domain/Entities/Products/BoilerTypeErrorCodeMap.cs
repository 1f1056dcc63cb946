/*
 * Link row assigning an error code to a boiler type. Only the ErrorCode side has a navigation
 * property.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerTypeErrorCodeMap : ProductBaseEntity
{
    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ForeignKey(typeof(ErrorCode))]
    public int ErrorCodeId { get; set; }

    [ManyToOne]
    public ErrorCode ErrorCode { get; set; }

}
