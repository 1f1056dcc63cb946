/*
 * Builds ActionOperations for runtime errors: history reads per HistoryErrorRecipePair and
 * actual-error reads from a ComRecipe. All four take an OperationContextRequestBy2 and a
 * CancellationToken.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using System.Threading;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IRuntimeErrorOperationFactory
  {
    ActionOperation<RuntimeErrorHistoryItemCellModel> GetErrorHistoryReadOperation(HistoryErrorRecipePair recipe, OperationContextRequestBy2 context, CancellationToken token, ErrorCellTypes cellType);
    /// <summary>
    /// Same parameters as the typed variants around it, but returns an untyped ActionOperation.
    /// </summary>
    ActionOperation RequestErrorHistoryReadOperation(HistoryErrorRecipePair recipe, OperationContextRequestBy2 context, CancellationToken token, ErrorCellTypes cellType);
    ActionOperation<RuntimeErrorHistoryItemCellModel> GetRequestedErrorHistoryReadOperation(HistoryErrorRecipePair recipe, OperationContextRequestBy2 context, CancellationToken token, ErrorCellTypes cellType);
    /// <summary>
    /// The target collection is passed in directly, unlike the history reads, which yield a
    /// RuntimeErrorHistoryItemCellModel.
    /// </summary>
    ActionOperation GetActualErrorsReadOperation(ObservableTitledCollection<BaseCellModel> sourceCollection, ComRecipe recipe, OperationContextRequestBy2 context, CancellationToken token);
  }
}
