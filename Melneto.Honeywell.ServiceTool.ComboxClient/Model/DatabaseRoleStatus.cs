/*
 * Whether a database role is needed; NotRequired is 0.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    public enum DatabaseRoleStatus
    {
        NotRequired,
        Required
    }
}
