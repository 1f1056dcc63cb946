/*
 * Plain bag of integer ids describing an operation context, with no behavior beyond its
 * constructor.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests
{
    public class OperationContextRequestBy2
    {
        public int BoilerId { get; set; }

        public int BoilerTypeId { get; set; }

        public int ReportId { get; set; }

        public int OperationTypeId { get; set; }
        
        public int DefaultParameterSetId { get; set; }

        public OperationContextRequestBy2()
        {
            // The chained assignments set four ids to -1; BoilerTypeId is not listed and keeps the
            // int default of 0.
            OperationTypeId = DefaultParameterSetId = -1;
            ReportId = BoilerId = -1;
        }
    }
}
