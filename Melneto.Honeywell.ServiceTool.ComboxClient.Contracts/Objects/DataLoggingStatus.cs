/*
 * Holds the parameters sent when controlling data logging and the status read back from the
 * device.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class DataLoggingParameters
    {
        public int DatabaseVersion { get; set; }
        public int DatabaseConfiguration { get; set; }
        public int ApplicationVersion { get; set; }
        public int BoilerBrandId { get; set; }
        public int BoilerTypeId { get; set; }
    }

    public class DataLoggingStatus
    {
        public DataLoggingOperationStatus CurrentStatus { get; set; }
        public int UsedMemory { get; set; }
        /// <summary>
        /// This is typed as the received subclass, so a status also exposes the TimeStamp of its
        /// parameters.
        /// </summary>
        public RecievedDataLoggingParameters DataLoggingParameters { get; set; }
    }
}
