/*
 * Many-to-many link row. Each row pairs one BoilerTypeId with one EndDeviceId and can load both
 * objects.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerTypeEndDeviceMap : ProductBaseEntity
{
    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ForeignKey(typeof(EndDevice))]
    public int EndDeviceId { get; set; }

    [ManyToOne]
    public EndDevice EndDevice { get; set; }

    [ManyToOne]
    public BoilerType BoilerType { get; set; }
}
