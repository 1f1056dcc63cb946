/*
 * Groups the current and past errors of one operation as lists of ServiceReportSimpleError; the
 * subclass also carries the service report id.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public class RuntimeErrorStatus
    {
        public int OperationId { get; set; }

        public List<ServiceReportSimpleError> ActualErrors { get; set; }

        public List<ServiceReportSimpleError> HistoryErrors { get; set; }
    }

    public class ServiceReportRuntimeErrorStatus : RuntimeErrorStatus
    {
        public int ServiceReportId { get; set; }
    }
}
