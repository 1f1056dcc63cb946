/*
 * Per-configuration flags. Unlike the base entity's key, Id here is generated by SQLite on insert.
 */
using SQLite;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class DatabaseConfigurationProperties : ProductBaseEntity
{
    [PrimaryKey, AutoIncrement]
    public override int Id { get; set; }

    public int ConfigurationId { get; set; }
    public bool HasReducedInformations { get; set; }


}
