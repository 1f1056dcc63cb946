/*
 * Drives a data logging session and publishes its state through INotifyPropertyChanged, so
 * bindings follow status, read progress and memory use. InitWithDLParameters is synchronous and is
 * the only member taking the OperationContextRequestBy2 context; the async start, pause, read and
 * stop calls receive only recipes, selected parameters and tokens. Progress is also pushed as an
 * int through ProgressChanged.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IDataLoggingService : INotifyPropertyChanged
  {
    event EventHandler OtherDataLoggingDetected;
    /// <summary>
    /// The event argument carries the progress as an int.
    /// </summary>
    event EventHandler<int> ProgressChanged;

    DataLoggingStatus Status { get; }
    bool DataLoggingReadInProgress { get; }
    int DataLoggingReadProgress { get; }
    bool LoggingActive { get; }
    bool LoggingIdle { get; }
    int UsedMemory { get; }
    double TotalMemory { get; }
    /// <summary>
    /// Nullable, so callers must handle a missing log file for the current report.
    /// </summary>
    LogFileInfo? LogFileForCurrentReport { get; }

    void InitWithDLParameters(DataLoggingParameters dataLoggingParameters, OperationContextRequestBy2 context);
    Task Start(IEnumerable<ComboxRecipe> loggedRecipes, CancellationToken cancellationToken = default);
    Task Pause(CancellationToken cancellationToken = default);
    Task PauseAndReadLog(IList<DataLoggingSelectedParameter> currentParameters, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the other async members, the token here has no default and must be passed.
    /// </summary>
    Task ReadLogToLocalFile(IList<DataLoggingSelectedParameter> currentParameters, CancellationToken token);
    Task ForceStop(CancellationToken cancellationToken = default);
    /// <summary>
    /// Synchronous and token-free, unlike the async operations above.
    /// </summary>
    void Cancel();
  }
}
