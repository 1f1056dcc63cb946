/*
 * Row assigning a language string to a configuration id.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class DatabaseConfigurationLanguages : ProductBaseEntity
{
    public int ConfigurationId { get; set; }
    public string Language { get; set; }
}
