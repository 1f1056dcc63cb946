/*
 * Summary of one service report: its id, its finished and commission flags, the boiler it belongs
 * to by id, name and type, and its parameters carried as a plain list.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO
{
    public class ServiceReportOverviewDBO
    {
        public int ServiceReportId { get; set; }
        public bool Finished { get; set; }
        public bool IsComminsion { get; set; }
        public List<Parameter> Parameters { get; set; }
        public int BoilerId { get; set; }
        public string BoilerName { get; set; }
        public int BoilerTypeId { get; set; }
    }
}
