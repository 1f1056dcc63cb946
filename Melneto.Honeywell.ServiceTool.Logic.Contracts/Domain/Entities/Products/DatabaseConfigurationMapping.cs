/*
 * Row assigning a boiler type to a configuration id. Only BoilerTypeId is declared as a foreign
 * key.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class DatabaseConfigurationMapping : ProductBaseEntity
{
    public int ConfigurationId { get; set; }

    [ForeignKey(typeof(BoilerType))]
    public int BoilerTypeId { get; set; }
}
