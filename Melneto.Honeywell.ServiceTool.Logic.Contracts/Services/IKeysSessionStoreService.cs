/*
 * Holds two settable password strings, a current and a backup database one.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IKeysSessionStoreService
    {
        string CurrentDbPassword { get; set; }

        string BackupDbPassword { get; set; }
    }
}
