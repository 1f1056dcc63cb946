/*
 * Carries a default-role flag and the database password hash as raw bytes.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects
{
    public class DatabasePasswordConfiguration
    {
        public bool UseDefaultRole { get; set; }
        public byte[] DatabasePasswordHash { get; set; }
    }
}
