/*
 * Builds ActionOperation objects for reading and writing device parameters. Each read, write and
 * register method comes in two overload families: one driven by a ParameterOperationInitializer,
 * the other by a Parameter with an explicit CancellationToken. Registered and plain read variants
 * are separate methods, and only the Parameter-based registered read returns a typed
 * ServiceReportParameter result.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using System.Threading;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IParameterSetupOperationFactory
  {
    ActionOperation RegisterOperation(ParameterOperationInitializer initializer);
    ActionOperation RegisterOperation(Parameter parameter, CancellationToken token);
    ActionOperation GetReadOperationRegistered(ParameterOperationInitializer initializer, bool loaderVisible = false);
    /// <summary>
    /// serviceReportId may be null; errors throw by default and unknown parameters are not skipped
    /// unless skipUnknown is true.
    /// </summary>
    ActionOperation<ServiceReportParameter> GetReadOperationRegistered(Parameter parameter, int? serviceReportId, CancellationToken token, bool throwOnError = true, bool skipUnknown = false);
    ActionOperation GetReadOperation(ParameterOperationInitializer initializer);
    /// <summary>
    /// The value to write is a double; loaderVisible defaults to false.
    /// </summary>
    ActionOperation GetWriteOperation(ParameterOperationInitializer initializer, double value, bool loaderVisible = false);
    ActionOperation GetWriteOperation(Parameter parameter, double value, CancellationToken token, bool throwOnError = true);
    ActionOperation UnregisterRecipes(CancellationToken token);
  }
}
