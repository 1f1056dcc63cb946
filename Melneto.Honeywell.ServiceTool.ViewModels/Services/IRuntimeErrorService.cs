/*
 * Keeps two observable cell collections, one for error history and one for actual errors, and
 * raises CellsRefreshed plus PropertyChanged notifications. Each Initialize overload fills them
 * from recipes under an OperationContextRequestBy2. The cell type defaults to Default. Cancel
 * stops the work while InitializationInProgress is set.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IRuntimeErrorService : INotifyPropertyChanged
  {
    event EventHandler CellsRefreshed;

    ObservableTitledCollection<BaseCellModel> HistoryCells { get; }
    ObservableTitledCollection<BaseCellModel> ActualErrorCells { get; }

    bool InitializationInProgress { get; }

    Task Initialize(List<HistoryErrorRecipePair> historyRecipes, OperationContextRequestBy2 context, ErrorCellTypes errorCellType = ErrorCellTypes.Default);
    /// <summary>
    /// The longer overload also takes a recipe for reading actual errors and an optional progress
    /// listener.
    /// </summary>
    Task Initialize(ComRecipe actualErrorReadRecipe,
      List<HistoryErrorRecipePair> historyRecipes,
      OperationContextRequestBy2 context,
      IProgressBatchListener listener = null,
      ErrorCellTypes errorCellType = ErrorCellTypes.Default);

    void Cancel();
  }
}
