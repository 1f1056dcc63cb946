/*
 * Named boiler brand. BoilerTypes is filled through BoilerType.BoilerBrandId, also on recursive
 * reads because of the cascade-read setting.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerBrand : ProductBaseEntity
{
    public string Name { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<BoilerType> BoilerTypes{ get; set; }
    }
