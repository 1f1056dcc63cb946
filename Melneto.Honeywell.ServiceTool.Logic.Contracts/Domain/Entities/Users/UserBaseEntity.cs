/*
 * Generated integer key shared by user-side entities.
 */
using SQLite;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

public class UserBaseEntity : IEntity
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
}
