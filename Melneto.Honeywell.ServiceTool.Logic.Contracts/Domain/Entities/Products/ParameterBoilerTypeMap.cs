/*
 * Link row assigning a parameter to a boiler type, with an id generated by SQLite.
 * BoilerType.ParameterMaps collects these rows by BoilerTypeId.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ParameterBoilerTypeMap : ProductBaseEntity
{
    [PrimaryKey, AutoIncrement]
    public override int Id { get; set; }

    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }

    [ForeignKey(typeof(Parameter))]
    public int ParameterId { get; set; }

    [OneToOne]
    public Parameter Parameter { get; set; }
}
