/*
 * Builds Combox parameter operations as tasks wrapped in ActionOperation objects. Each method
 * starts its work at once on the thread pool through Task.Run, so the returned Action is already
 * running and callers only await it. Every operation converts the parameter's ComRecipe with
 * ToComboxRecipe and passes it to the combox client for registration, registered reads, plain
 * reads or writes. The overloads taking a cell set the cell's loader flag and hand the read value
 * to the cell; the overloads taking a Parameter return data or nothing. A write that the client
 * reports as successful is followed by a registered read, which refreshes the value.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services;

public class ParameterSetupOperationFactory : IParameterSetupOperationFactory
{
    private readonly IComboxClient _comboxClient;

    private readonly IServiceToolDomainStorage _domainStorage;

    public ParameterSetupOperationFactory(IComboxClient comboxClient, IServiceToolDomainStorage domainStorage)
    {
        _comboxClient = comboxClient;
        _domainStorage = domainStorage;
    }

    /// <summary>
    /// Runs synchronously before any task is started, so a null initializer or Cell throws to the
    /// caller instead of faulting the returned task.
    /// </summary>
    private void ValidateInitParameters(ParameterOperationInitializer initializer)
    {
        if (initializer?.Cell == null)
        {
            throw new ArgumentNullException();
        }
    }

    public ActionOperation RegisterOperation(ParameterOperationInitializer initializer)
    {
        ValidateInitParameters(initializer);

        var task = Task.Run(async () =>
        {
            // Shows the loader but does not clear it; the registered read path at the end of
            // GetReadOperationRegistered sets it back to false.
            initializer.Cell.IsLoaderVisible = true;
            await _comboxClient.RequestRecipeRegistration(initializer.Cell.Parameter.ComRecipe.ToComboxRecipe(), initializer.Token);
        }, initializer.Token);

        return new ActionOperation
        {
            Action = task
        };
    }
    public ActionOperation RegisterOperation(Parameter parameter, CancellationToken token)
    {
        var task = Task.Run(async () =>
        {
            await _comboxClient.RequestRecipeRegistration(parameter.ComRecipe.ToComboxRecipe(), token);
        }, token);

        return new ActionOperation
        {
            Action = task
        };
    }

    public ActionOperation GetReadOperationRegistered(ParameterOperationInitializer initializer, bool loaderVisible = false)
    {
        ValidateInitParameters(initializer);

        var task = Task.Run(async () =>
        {
            // The loader is only switched on when asked, but it is always switched off after the
            // read, including a loader left on by RegisterOperation.
            if (loaderVisible == true) {
                initializer.Cell.IsLoaderVisible = true;
            }

            // Only Item1, the value, is kept; the error part is dropped and a null value goes to
            // ProcessComboxValue unchanged.
            var result = (await _comboxClient.GetRequestedValueByRecipe<ComboxValue>(initializer.Cell.Parameter.ComRecipe.ToComboxRecipe(), initializer.Token)).Item1;

            initializer.Cell.IsLoaderVisible = false;
            initializer.Cell.ProcessComboxValue(result);
        }, initializer.Token);

        return new ActionOperation
        {
            Action = task
        };
    }
    public ActionOperation<ServiceReportParameter> GetReadOperationRegistered(Parameter parameter, int? serviceReportId, CancellationToken token, bool throwOnError = true, bool skipUnknown = false)
    {
        var task = Task.Run(async () =>
        {
            var result = await _comboxClient.GetRequestedValueByRecipe<ComboxValue>(parameter.ComRecipe.ToComboxRecipe(), token);
            var value = result.Item1;
            var error = result.Item2;

            // A null value is handled in order: an UNKNOWN error with skipUnknown gives null,
            // otherwise throwOnError faults the task with a plain Exception, otherwise null is
            // returned.
            if (value == null)
            {
                if (skipUnknown && error == ErrorType.UNKNOWN)
                {
                    return null; // do not throw exceptions for unknown errors
                }
                if (throwOnError)
                {
                    throw new Exception();
                }

                return null;
            }

            var serviceReportParameter = new ServiceReportParameter
            {
                ParameterId = parameter.Id,
                Value = value!.Value
            };

            // Without an id, ServiceReportId keeps the default of its type.
            if (serviceReportId.HasValue)
            {
                serviceReportParameter.ServiceReportId = serviceReportId.Value;
            }

            // Logged only for a successful read, with the recipe key and the value read.
            Logger.Logger.Log_Action(this, $"PARAM: {parameter.ComRecipeKey} - {value.Value}");

            return serviceReportParameter;
        }, token);

        return new ActionOperation<ServiceReportParameter>
        {
            Action = task
        };
    }

    /// <summary>
    /// Unlike the registered read, this uses GetValueByRecipe and never changes the loader flag.
    /// </summary>
    public ActionOperation GetReadOperation(ParameterOperationInitializer initializer)
    {
        ValidateInitParameters(initializer);

        var task = Task.Run(async () =>
        {
            var result = (await _comboxClient.GetValueByRecipe<ComboxValue>(initializer.Cell.Parameter.ComRecipe.ToComboxRecipe(), initializer.Token)).Item1;

            initializer.Cell.ProcessComboxValue(result);
        }, initializer.Token);

        return new ActionOperation
        {
            Action = task
        };
    }

    public ActionOperation GetWriteOperation(ParameterOperationInitializer initializer, double value, bool loaderVisible = false)
    {
        ValidateInitParameters(initializer);

        var task = Task.Run(async () =>
        {
            if (loaderVisible == true)
            {
                initializer.Cell.IsLoaderVisible = true;
            }

            var result = await _comboxClient.SetValueByRecipe(initializer.Cell.Parameter.ComRecipe.ToComboxRecipe(), value, initializer.Token);

            if (result)
            {
                // On success the cell is refreshed by a registered read with loaderVisible false;
                // that read already clears the loader, and the next line clears it when the write
                // returned false.
                await GetReadOperationRegistered(initializer, false).Action;
            }

            initializer.Cell.IsLoaderVisible = false;

        }, initializer.Token);

        return new ActionOperation
        {
            Action = task
        };
    }
    public ActionOperation GetWriteOperation(Parameter parameter, double value, CancellationToken token, bool throwOnError = true)
    {
        var task = Task.Run(async () =>
        {
            var result = await _comboxClient.SetValueByRecipe(parameter.ComRecipe.ToComboxRecipe(), value, token);

            if (result)
            {
                // The read result is discarded; with throwOnError a failed refresh faults this
                // write task, while skipUnknown stays false.
                await GetReadOperationRegistered(parameter, null, token, throwOnError).Action;
            }
        }, token);

        return new ActionOperation
        {
            Action = task
        };
    }
    
    public ActionOperation UnregisterRecipes(CancellationToken token)
    {
        var task = Task.Run(async () =>
        {
            await _comboxClient.UnregisterRecipes(token);
        }, token);

        return new ActionOperation
        {
            Action = task
        };
    }
}

/// <summary>
/// Pairs the cell with the token that cancels its operations; the internal constructor means only
/// code in this assembly creates it.
/// </summary>
public class ParameterOperationInitializer
{
    public ActionInputParameterCellModel Cell { get; set; }
    public CancellationToken Token { get; set; }

    internal ParameterOperationInitializer(ActionInputParameterCellModel cell, CancellationToken token)
    {
        Cell = cell;
        Token = token;
    }
}
