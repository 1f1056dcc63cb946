/*
 * Builds ActionOperation wrappers whose Action is a Task.Run task calling the runtime error
 * communication service for the boiler type in the given context. History errors are read either
 * in one call or in two steps, where RequestErrorHistoryReadOperation sends the request and
 * GetRequestedErrorHistoryReadOperation later fetches the answer for the same recipe. History
 * results are turned into cell models, while the actual-errors operation writes the current error
 * list into an existing collection, reusing cells where it can.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services;

public class RuntimeErrorOperationFactory : IRuntimeErrorOperationFactory
{
    private readonly IRuntimeErrorCommunicationService _runtimeErrorCommunicationService;
    private readonly IServiceToolDomainStorage _storage;

    public RuntimeErrorOperationFactory(IRuntimeErrorCommunicationService runtimeErrorCommunicationService, IServiceToolDomainStorage storage)
    {
        _runtimeErrorCommunicationService = runtimeErrorCommunicationService;
        _storage = storage;
    }

    /// <summary>
    /// The null check throws when this method is called, not when the task runs; the token also
    /// goes to Task.Run, so a token cancelled before the task starts cancels it without calling the
    /// service.
    /// </summary>
    public ActionOperation<RuntimeErrorHistoryItemCellModel> GetErrorHistoryReadOperation(HistoryErrorRecipePair recipe, OperationContextRequestBy2 context, CancellationToken token, ErrorCellTypes cellType)
    {
        if (recipe == null)
        {
            throw new ArgumentNullException();
        }
        var task = Task.Run(async () =>
        {
            var item = await _runtimeErrorCommunicationService.GetDatabaseHistoryErrorWithTime(recipe, context.BoilerTypeId, token);
            // A null item from the service gives a null result rather than a cell model.
            if (item==null)
            {
                return null;
            }
            else
            {
                // Maintenance cells get the maintenance subclass; every other cell type gets the
                // plain history cell.
                if(cellType == ErrorCellTypes.Maintenance)
                {
                    return new MaintenanceRuntimeErrorHistoryItemCellModel(item, recipe);
                }
                else
                {
                    return new RuntimeErrorHistoryItemCellModel(item, recipe);
                }
            }
        }, token);
        return new ActionOperation<RuntimeErrorHistoryItemCellModel>()
        {
            Action = task
        };
    }

    /// <summary>
    /// cellType is not used here; the task completes once the request has been sent and carries no
    /// result.
    /// </summary>
    public ActionOperation RequestErrorHistoryReadOperation(HistoryErrorRecipePair recipe, OperationContextRequestBy2 context, CancellationToken token, ErrorCellTypes cellType)
    {
        if (recipe == null)
        {
            throw new ArgumentNullException();
        }
        var task = Task.Run(async () =>
        {
            await _runtimeErrorCommunicationService.RequestDatabaseHistoryErrorWithTime(recipe, context.BoilerTypeId, token);
        }, token);
        return new ActionOperation()
        {
            Action = task
        };
    }

    /// <summary>
    /// Builds cells the same way as GetErrorHistoryReadOperation, but from the answer to an earlier
    /// request.
    /// </summary>
    public ActionOperation<RuntimeErrorHistoryItemCellModel> GetRequestedErrorHistoryReadOperation(HistoryErrorRecipePair recipe, OperationContextRequestBy2 context, CancellationToken token, ErrorCellTypes cellType)
    {
        if (recipe == null)
        {
            throw new ArgumentNullException();
        }
        var task = Task.Run(async () =>
        {
            var item = await _runtimeErrorCommunicationService.GetRequestedDatabaseHistoryErrorWithTime(recipe, context.BoilerTypeId, token);
            if (item == null)
            {
                return null;
            }
            else
            {
                if (cellType == ErrorCellTypes.Maintenance)
                {
                    return new MaintenanceRuntimeErrorHistoryItemCellModel(item, recipe);
                }
                else
                {
                    return new RuntimeErrorHistoryItemCellModel(item, recipe);
                }
            }
        }, token);
        return new ActionOperation<RuntimeErrorHistoryItemCellModel>()
        {
            Action = task
        };
    }

    public ActionOperation GetActualErrorsReadOperation(ObservableTitledCollection<BaseCellModel> sourceCollection, ComRecipe recipe, OperationContextRequestBy2 context, CancellationToken token)
    {
        if (sourceCollection == null || recipe == null)
        {
            throw new ArgumentNullException();
        }

        var task = Task.Run(async () =>
        {
            var list = await _runtimeErrorCommunicationService.GetDatabaseErrorsWithTime(recipe, context.BoilerTypeId, token);
            // The collection is updated inside the Task.Run work, once the error list has arrived.
            FillSourceCollectionWithNewErrors(sourceCollection, list, context);
        }, token);
        return new ActionOperation()
        {
            Action = task
        };
    }
    /// <summary>
    /// Picks one of three layouts by error count: zero errors or a null list show a "NoErrors"
    /// placeholder, one error shows a detail cell, and several show one actual-error cell each.
    /// Existing cells are updated in place when the collection already has the matching shape;
    /// otherwise it is cleared and rebuilt.
    /// </summary>
    private void FillSourceCollectionWithNewErrors(ObservableTitledCollection<BaseCellModel> sourceCollection, List<RuntimeErrorInfo> errors, OperationContextRequestBy2 context)
    {
        if (errors == null || errors.Count == 0)
        {
            sourceCollection.Title = LocalizedStrings.GetString("ActualErrors");
            // If a placeholder is already first it is kept and only the items after it are
            // removed.
            if (sourceCollection.Items.Count > 0 && sourceCollection.Items[0] is EmptyCollectionCellModel emptyCollectionCellModel)
            {
                sourceCollection.RemoveAllFromIndex(1);
            }
            else
            {
                sourceCollection.RemoveAllItems();
                sourceCollection.Items.Add(new EmptyCollectionCellModel(LocalizedStrings.GetString("NoErrors")));
            }
        }
        else if (errors.Count == 1)
        {
            // The singular title is used only for exactly one error; zero and several both use
            // "ActualErrors".
            sourceCollection.Title = LocalizedStrings.GetString("ActualError");
           
            var error = errors.FirstOrDefault();
            // An existing detail cell in the first slot is given the new error and anything after
            // it is removed.
            if (sourceCollection.Items.Count > 0 && sourceCollection.Items[0] is RuntimeErrorDetailItemCellModel runtimeErrorDetailItemCellModel)
            {
                runtimeErrorDetailItemCellModel.SetRuntimeError(error);
                sourceCollection.RemoveAllFromIndex(1);
            }
            else
            {
                // Description is cleared on errors that go into newly built cells.
                sourceCollection.RemoveAllItems();
                error.Description = "";
                sourceCollection.Items.Add(new RuntimeErrorDetailItemCellModel(error));
            }
        }
        else
        {
            sourceCollection.Title = LocalizedStrings.GetString("ActualErrors");
            // Rebuilds when the count differs or the first cell is of another type. Example: three
            // errors against three actual-error cells update each cell by index; four errors
            // against three cells rebuild the whole list.
            if (sourceCollection.Items.Count != errors.Count || (sourceCollection.Items.Count > 0 && sourceCollection.Items[0] is not RuntimeErrorActualItemCellModel))
            {
                sourceCollection.RemoveAllItems();
                foreach (RuntimeErrorInfo error in errors)
                {
                    error.Description = "";
                    sourceCollection.Items.Add(new RuntimeErrorActualItemCellModel(error));
                }
            }
            else
            {
                // Only the first cell's type is checked; a later cell of another type is skipped
                // by the null-conditional call.
                for (int i = 0; i < errors.Count; i++)
                {
					(sourceCollection.Items[i] as RuntimeErrorActualItemCellModel)?.SetError(errors[i]);
                }
            }
        }
    }
}
