/*
 * One default value for one parameter inside a default parameter set. Each row can load both its
 * Parameter and its set.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class DefaultParameter : ProductBaseEntity, IParameter
{
    /// <summary>
    /// Overrides the base key to add AutoIncrement, so inserted rows get their id from SQLite.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public override int Id { get; set; }

    [ForeignKey(typeof(Parameter))]
    public int ParameterId { get; set; }

    [ManyToOne]
    public Parameter Parameter { get; set; }

    [ForeignKey(typeof(DefaultParameterSet))]
    public int DefaultParameterSetId { get; set; }

    [ManyToOne]
    public DefaultParameterSet DefaultParameterSet { get; set; }

    /// <summary>
    /// JSON uses the name DefaultValue, while the SQLite column keeps the name Value.
    /// </summary>
    [JsonProperty(PropertyName = "DefaultValue")]
    public double Value { get; set;}
}
