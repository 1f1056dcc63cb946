/*
 * Manual file entry with localized name, description and path keys. Its id is supplied, not
 * generated.
 */
using SQLite;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ManualFile : IEntity
{
    [PrimaryKey]
    public int Id { get; set; }
    public string NameLocalizedKey { get; set; }
    public string DescriptionLocalizedKey { get; set; }
    public string PathLocalizedKey { get; set; }
}
