/*
 * Reads a list of Parameters into ServiceReportParameters, reporting progress to an
 * IProgressBatchListener and honouring a CancellationToken. The most recent result stays available
 * through LastSnapshot.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IParametersSnapshotService
  {
    List<ServiceReportParameter> LastSnapshot { get; }
    Task<List<ServiceReportParameter>> TakeParametersSnapshot(IList<Parameter> parameters, IProgressBatchListener listener, CancellationToken token, bool throwWhenError = true, bool skipUnknown = false);
    /// <summary>
    /// Overload adding serviceReportId; a call passing null as the fourth argument binds here,
    /// because null converts to int? but not to bool.
    /// </summary>
    Task<List<ServiceReportParameter>> TakeParametersSnapshot(IList<Parameter> parameters, IProgressBatchListener listener, CancellationToken token, int? serviceReportId, bool throwWhenError = true, bool skipUnknown = false);
  }
}
