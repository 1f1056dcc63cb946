/*
 * Progress and result codes of an over-the-air firmware update: 0 to 14, then 16, 105 and 106.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    internal enum OverTheAirUpdateProgressStatus
    {
        ReadyForNewUpdate = 0,

        FileVerification = 1,

        WaitForButton = 2,

        ButtonPressed = 3,

        OtaConfirmed = 4,

        FlashingInProgress = 5,

        FirmwareUpdateSuccessful = 6,

        FirmwareUpdateFailed = 7,

        InvalidFirmwareFile = 8,

        ButtonBroken = 9,

        TimeoutExceeded = 10,

        FirmwareUpdatedCancelledDeviceBusy = 11,

        FirmwareFileMissing = 12,

        InvalidFirmwareSequenceOrder = 13,

        InvalidRules = 14,

        FlashingUnsupported = 16,

        ProgrammingInterfaceWarning = 105,

        FirmwareUpdateWarning = 106,

        /// <summary>
        /// This is an alias for 0, equal to ReadyForNewUpdate, so ToString on that value may return
        /// either name.
        /// </summary>
        NoUpdatePending = ReadyForNewUpdate,
    }
}
