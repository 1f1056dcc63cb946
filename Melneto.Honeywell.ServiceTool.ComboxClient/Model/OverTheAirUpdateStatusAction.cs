/*
 * Action codes 1 to 5 for OTA requests that start or query Combox or end-device firmware updates.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    internal enum OverTheAirUpdateStatusAction
    {
        StartFirmwareUpdate = 0x1,

        FirmwareUpdateStatus = 0x2,

        StartEndDeviceFirmwareUpdate = 0x3,

        EndDeviceFirmwareUpdateStatus = 0x4,

        EndDeviceEndWarning = 0x5,
    }
}
