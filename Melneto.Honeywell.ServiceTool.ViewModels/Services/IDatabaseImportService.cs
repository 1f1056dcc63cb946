/*
 * Imports a database from a path, optionally through a SettingsUpdater, returning an ImportResult.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IDatabaseImportService
  {
    Task<ImportResult> PerformImport(string dbPath, SettingsUpdater settingsUpdater = null);
  }
}
