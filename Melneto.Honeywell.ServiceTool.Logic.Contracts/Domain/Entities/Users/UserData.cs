/*
 * Aggregate of one user's stored records, with a separate collection for each user-side entity
 * type: boilers and configurations, service report data, logs, comments and photos. Its generated
 * key comes from UserBaseEntity.
 */
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

public class UserData : UserBaseEntity
{
    /// <summary>
    /// None of these collections carry relationship attributes, so SQLiteNetExtensions resolves
    /// none of them.
    /// </summary>
    public ICollection<Boiler> Boilers { get; set; }
    public ICollection<BoilerDetail> BoilerDetails { get; set; }
    public ICollection<Configuration> Configurations { get; set; }
    public ICollection<ServiceReport> ServiceReports { get; set; }
    public ICollection<OperationLog> OperationLogs { get; set; }
    public ICollection<SectionLog> SectionLogs { get; set; }
    public ICollection<ActionLog> ActionLogs { get; set; }
    public ICollection<Comment> Comments { get; set; }
    public ICollection<Photo> Photos { get; set; }

    public ICollection<ServiceReportParameter> ServiceReportParameters { get; set; }
    public ICollection<ServiceReportBoilerHistoryParameter> ServiceReportBoilerHistoryParameters { get; set; }
    public ICollection<ServiceReportSimpleError> ServiceReportSimpleErrors { get; set; }

    public ICollection<DataLoggingSelectedParameter> DataLoggingSelectedParameter { get; set; }
}
