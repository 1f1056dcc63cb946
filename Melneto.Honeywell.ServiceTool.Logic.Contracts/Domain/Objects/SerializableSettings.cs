/*
 * Settings that hold the current language and whether the database was initialized.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects
{
    public class SerializableSettings
    {
        public string CurrentLanguage { get; set; }
        public bool DatabaseInitialized { get; set; }
    }
}
