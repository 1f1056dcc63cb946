/*
 * Plain pairing of a configuration id with a manual id.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ManualMapping
{
    public int ConfigurationId { get; set; }
    public int ManualId { get; set; }
        
}
