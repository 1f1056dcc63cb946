/*
 * Selects Default or Maintenance cells in the runtime error services.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public enum ErrorCellTypes
  {
    Default,
    Maintenance
  }
}
