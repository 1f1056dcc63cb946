/*
 * Set of parameters tied to one boiler type. The boiler type and the parameter list are
 * relationship properties, not columns.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ParametersSet : ProductBaseEntity
{
    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ManyToOne]
    public BoilerType BoilerType { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<Parameter> Parameters { get; set; }
}
