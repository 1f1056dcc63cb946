/*
 * Integer primary key shared by product entities. It is virtual so subclasses can override it to
 * add AutoIncrement.
 */
using SQLite;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ProductBaseEntity : IEntity
{
    [PrimaryKey]
    public virtual int Id { get; set; }
}
