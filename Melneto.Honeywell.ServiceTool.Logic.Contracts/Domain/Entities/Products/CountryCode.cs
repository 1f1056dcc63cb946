/*
 * Stored pairing of a country name with its code.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class CountryCode : ProductBaseEntity
{
    public string Name { get; set; }
    public string Code { get; set; }
}
