/*
 * Declares PDF handling keyed by service report id: creating a report, restoring one, building or
 * reconstructing its file name, and resolving a file name to a path, a URI or an availability
 * check.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IPDFReportService
    {
        Task RestorePDF(int serviceReportId, string reportName);

        /// <summary>
        /// The snapshot, boiler history and error lists all default to null, so a call may pass
        /// only the id and name.
        /// </summary>
        Task CreatePDFReport(int serviceReportId, string reportName, List<ServiceReportParameter> snapshot = null, List<ServiceReportBoilerHistoryParameter> boilerHistory = null, List<RuntimeErrorStatus> errors = null);

        Task<string> GetPDFReportPath(string fileName);

        Task<string> GetPDFReportUri(string fileName);

        Task<string> GetPDFReportFileName(int serviceReportId, System.DateTime finishAtTimeUtc);

        Task<string> ReconstructPDFReportFileName(int serviceReportId);

        Task<bool> IsPDFAvailable(string fileName);
    }
}
