/*
 * Flat row for listing boilers. It joins the ids and names of the boiler, its brand and its type
 * with city, address and note text in one object that has no relationship attributes.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO
{
    public class BoilerListDBO
    {
        public int BoilerId { get; set; }
        public string BoilerName { get; set; }
        public int BoilerBrandId { get; set; }
        public string BoilerBrandName { get; set; }
        public int BoilerTypeId { get; set; }
        public string BoilerTypeName { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string Note { get; set; }
    }
}
