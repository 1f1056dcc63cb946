/*
 * A ServiceReportParameter subtype that can be built by copying the fields of another parameter.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class ServiceReportBoilerHistoryParameter : ServiceReportParameter
    {
        /// <summary>
        /// Copies Id, the keys, Value and both navigation references as they are, so the copy
        /// shares its primary key and related objects.
        /// </summary>
        public ServiceReportBoilerHistoryParameter(ServiceReportParameter parameter)
        {
            Id = parameter.Id;
            ServiceReportId = parameter.ServiceReportId;
            ParameterId = parameter.ParameterId;
            Value = parameter.Value;
            ServiceReport = parameter.ServiceReport;
            Parameter = parameter.Parameter;
        }

        public ServiceReportBoilerHistoryParameter()
        {
        }
    }
}
