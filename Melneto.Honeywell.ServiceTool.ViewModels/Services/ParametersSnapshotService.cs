/*
 * Reads a snapshot of device parameter values in three passes. It first awaits an operation that
 * unregisters recipes, then registers a read for every non-separator parameter, then collects the
 * registered values. Parameters go in batches of BatchSize, each batch awaited before the next,
 * with a cancellation check after every batch. Separators get placeholder entries with a NaN
 * value, and the final list is sorted back into input order and kept in LastSnapshot.
 */
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services;

public class ParametersSnapshotService : IParametersSnapshotService
{
    /// <summary>
    /// With a value of 1 each parameter forms its own batch, so register and read operations run
    /// one at a time; a batch holding only a separator produces no operations and completes at
    /// once.
    /// </summary>
    private const int BatchSize = 1;
    
    private readonly IServiceToolDomainStorage _domainStorage;
    private readonly IParameterSetupOperationFactory _parameterSetupOperationFactory;

    /// <summary>
    /// Replaced only when a snapshot completes; a cancelled run returns null and leaves the
    /// previous list in place.
    /// </summary>
    public List<ServiceReportParameter> LastSnapshot { get; private set; }

    public ParametersSnapshotService(IServiceToolDomainStorage domainStorage, IParameterSetupOperationFactory parameterSetupOperationFactory)
    {
        _domainStorage = domainStorage;
        _parameterSetupOperationFactory = parameterSetupOperationFactory;
    }

    /// <summary>
    /// Any failure becomes a UIException with the "ParametersReadError" key, unless the token was
    /// cancelled, in which case null is returned instead of throwing.
    /// </summary>
    public async Task<List<ServiceReportParameter>> TakeParametersSnapshot(IList<Parameter> parameters, IProgressBatchListener listener, CancellationToken token, bool throwWhenError = true, bool skipUnknown = false)
    {
        try
        {
            return await InternalParameterSnapshotExecute(parameters, listener, token, null, throwWhenError, skipUnknown);
        }
        catch (Exception ex)
        {
            // Cancellation can also surface as an exception from an awaited task; it is turned
            // into the same null result as the in-loop cancellation checks.
            if (token.IsCancellationRequested)
            {
                return null;
            }
            throw UIException.CreateWithLocalizationKey("ParametersReadError");
        }
    }

    /// <summary>
    /// Same as the overload above, but the given service report id is passed on to the read
    /// operations and set on separator entries.
    /// </summary>
    public async Task<List<ServiceReportParameter>> TakeParametersSnapshot(IList<Parameter> parameters, IProgressBatchListener listener, CancellationToken token, int? serviceReportId, bool throwWhenError = true, bool skipUnknown = false)
    {
        try
        {
            return await InternalParameterSnapshotExecute(parameters, listener, token, serviceReportId, throwWhenError, skipUnknown);
        }
        catch (Exception ex)
        {
            if (token.IsCancellationRequested)
            {
                return null;
            }
            throw UIException.CreateWithLocalizationKey("ParametersReadError");
        }
    }

    private async Task<List<ServiceReportParameter>> InternalParameterSnapshotExecute(IList<Parameter> parameters, IProgressBatchListener listener, CancellationToken token, int? serviceReportId, bool throwWhenError = true, bool skipUnknown = false)
    {
        // Existing recipe registrations are cleared, and that is awaited before any new
        // registration is made.
        ActionOperation unregisterRecipes = _parameterSetupOperationFactory.UnregisterRecipes(token);
        await Task.WhenAll(unregisterRecipes.Action);

        // Counts the non-separator parameters, which becomes the total reported to the listener,
        // and attaches each one's ComRecipe looked up by its key before the operations are built.
        var toRead = 0;
        foreach (var parameter in parameters)
        {
            if (!parameter.IsSeparator)
            {
                parameter.ComRecipe = _domainStorage.ServiceReports.GetComRecipeByKey(parameter.ComRecipeKey);
                toRead++;
            }
        }

        UpdateListener(0, toRead, listener);

        List<ServiceReportParameter> lastSnapshot = new List<ServiceReportParameter>();

        for (int i = 0; i < parameters.Count; i += BatchSize)
        {
            Logger.Logger.Log_Action(this, $"i: {i}");

            List<ActionOperation> operationList =
                parameters.Skip(i)
                    .Take(BatchSize)
                    .Where(y => !y.IsSeparator)
                    .Select(x => _parameterSetupOperationFactory.RegisterOperation(x, token))
                    .ToList();

            Logger.Logger.Log_Action(this, $"i: {i}, request operations: {toRead}");

            // Every batch finishes registering before the loop moves on, so all registrations are
            // complete before the read pass starts.
            await Task.WhenAll(operationList.Select(x => x.Action));

            Logger.Logger.Log_Action(this, $"i: {i}, DONE");
            Logger.Logger.Log_Action(this, $"PROGRESS: {i + 1}/{toRead}");

            if (token.IsCancellationRequested)
            {
                return null;
            }
        }

        int read = 0;
        for (int i = 0; i < parameters.Count; i += BatchSize)
        {
            Logger.Logger.Log_Action(this, $"i: {i}");

            List<ActionOperation<ServiceReportParameter>> operationList =
                parameters.Skip(i)
                    .Take(BatchSize)
                    .Where(y => !y.IsSeparator)
                    .Select(x => _parameterSetupOperationFactory.GetReadOperationRegistered(x, serviceReportId, token, throwWhenError, skipUnknown))
                    .ToList();

            Logger.Logger.Log_Action(this, $"i: {i}, operations: {toRead}");

            // Null results are dropped, so such a parameter is missing from the snapshot and does
            // not advance progress; with toRead 10 and one null read, progress ends at 9/10.
            var readParameters = (await Task.WhenAll(operationList.Select(x => x.Action))).Where(x => x != null).ToList();
            lastSnapshot.AddRange(readParameters);
            read += readParameters.Count;
            UpdateListener(read, toRead, listener);

            Logger.Logger.Log_Action(this, $"i: {i}, DONE");
            Logger.Logger.Log_Action(this, $"PROGRESS: {read}/{toRead}");

            if (token.IsCancellationRequested)
            {
                return null;
            }
        }

        // Separators are appended after all read results, each with its parameter Id, NaN as value
        // and the service report id when one was given.
        for (var index = 0; index < parameters.Count; index++)
        {
            var parameter = parameters[index];
            if (parameter.IsSeparator)
            {
                ServiceReportParameter serviceReportParameter = new()
                {
                    ParameterId = parameter.Id,
                    Value = double.NaN
                };
                if (serviceReportId != null)
                {
                    serviceReportParameter.ServiceReportId = serviceReportId.Value;
                }
                lastSnapshot.Add(serviceReportParameter);
            }
        }
        // Sorts by the position of the first parameter with the same Id. Example: input [A id 5,
        // separator id 9, B id 7] gives the unsorted list [A, B, separator] with positions 0, 2,
        // 1, so the result is [A, separator, B].
        LastSnapshot = lastSnapshot.OrderBy(x => parameters.IndexOf(parameters.Where(y => y.Id == x.ParameterId).FirstOrDefault())).ToList();
        return LastSnapshot;
    }

    /// <summary>
    /// A null listener is allowed; progress is then not reported.
    /// </summary>
    private void UpdateListener(int progress, int count, IProgressBatchListener listener)
    {
        if (listener != null)
        {
            listener.Progress = progress;
            listener.TotalCount = count;
        }
    }
}
