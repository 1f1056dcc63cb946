/*
 * Device record holding the ids of the parameters that report its firmware CRC and version, a
 * history reset recipe id and value, and firmware files that load on recursive reads.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class EndDevice : ProductBaseEntity
{
    public string Name { get; set; }
    public int CurrentFirmwareCRCParameterId { get; set; }
    public int CurrentFirmwareVersionParameterId { get; set; }
    public string HistoryResetRecipeId { get; set; }
    public string HistoryResetValue { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<EndDeviceFirmware> EndDeviceFirmwares { get; set; }
}
