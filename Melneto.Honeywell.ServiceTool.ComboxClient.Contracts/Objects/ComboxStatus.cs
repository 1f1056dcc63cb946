/*
 * Four independent flags describing the combox at one moment: whether the end device is linked,
 * and whether a firmware update or data logging is running.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class ComboxStatus
    {
        public bool IsEndDeviceConnected { get; set; }
        public bool IsComboxFirmwareUpdateInProgress { get; set; }
        public bool IsEndDeviceFirmwareUpdateInProgress { get; set; }
        public bool IsDataLoggingInProgress { get; set; }
    }
}
