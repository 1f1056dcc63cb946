/*
 * Recorded value of one parameter in one service report, stored as a user-side row with a
 * generated id. It has the same ParameterId, Value and Parameter shape as DefaultParameter, and
 * both implement IParameter.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

public class ServiceReportParameter : UserBaseEntity, IParameter
{
    [ForeignKey(typeof(ServiceReport))]
    public int ServiceReportId { get; set; }

    [ForeignKey(typeof(Parameter))]
    public int ParameterId { get; set; }

    public double Value { get; set; }

    [ManyToOne]
    public ServiceReport ServiceReport { get; set; }

    [ManyToOne]
    public Parameter Parameter { get; set; }
}
