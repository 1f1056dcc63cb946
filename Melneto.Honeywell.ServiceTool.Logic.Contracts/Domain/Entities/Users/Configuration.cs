/*
 * Stores the database version number as one integer column.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class Configuration : UserBaseEntity
    {
        public int DbVersion { get; set; }
    }
}
