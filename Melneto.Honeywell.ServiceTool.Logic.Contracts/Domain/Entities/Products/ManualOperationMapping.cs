/*
 * Row tying a configuration, boiler type and operation to a manual by plain ids, without foreign
 * key attributes.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ManualOperationMapping : ProductBaseEntity
{
    public int ConfigurationId { get; set; }
    public int BoilerTypeId { get; set; }
    public int OperationId { get; set; }
    public int ManualId { get; set; }
}
