/*
 * Holds either a configuration number or an error, and both are nullable.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class DatabaseConfigurationResult
    {
        public int? DatabaseConfiguration { get; set; }
        public DatabaseConfigurationError? Error { get; set; }
    }
}
