/*
 * Exposes the current connection status model and the OperationContextRequestBy2 that data logging
 * and runtime error services take as a parameter.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IComboxConnectionWatcher
  {
    ConnectionStatusModel ConnectionStatusModel { get; }

    public OperationContextRequestBy2 OperationContext2 { get; }
  }
}
