/*
 * Error noted during a service report. Foreign keys tie it to the report and to the operation in
 * which it was recorded.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

public class ServiceReportSimpleError : UserBaseEntity
{
    [ForeignKey(typeof(ServiceReport))]
    public int ServiceReportId { get; set; }

    [ManyToOne]
    public ServiceReport ServiceReport { get; set; }

    [ForeignKey(typeof(Operation))]
    public int OperationId { get; set; }

    [ManyToOne]
    public Operation Operation { get; set; }

    /// <summary>
    /// Code and name are stored as text copies, not as a foreign key to the ErrorCode entity.
    /// </summary>
    public string ErrorCode { get; set; }
    public string ErrorName { get; set; }
    public bool IsActual { get; set; }

}
