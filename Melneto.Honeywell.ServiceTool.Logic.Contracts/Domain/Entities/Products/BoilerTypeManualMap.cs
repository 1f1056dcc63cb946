/*
 * Link row pairing a boiler type with a ManualFile row through the FirmwareId foreign key.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerTypeManualMap : ProductBaseEntity
{
    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ForeignKey(typeof(ManualFile))]
    public int FirmwareId { get; set; }
}
