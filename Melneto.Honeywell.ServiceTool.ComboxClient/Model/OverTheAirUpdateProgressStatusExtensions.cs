/*
 * Maps an over-the-air update progress status to the FirmwareUpdateError member of the same name,
 * as an extension method on the status enum.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
	internal static class OverTheAirUpdateProgressStatusExtensions
	{
		public static FirmwareUpdateError ToFirmwareUpdateError(this OverTheAirUpdateProgressStatus status)
		{
			// Any status not listed falls through to NoError, including numeric values outside the
			// enum. A status added to the enum later also reports NoError until it gets its own
			// case here, so the caller would see no error for it.
			return status switch
			{
				OverTheAirUpdateProgressStatus.TimeoutExceeded => FirmwareUpdateError.TimeoutExceeded,
				OverTheAirUpdateProgressStatus.FirmwareUpdateFailed => FirmwareUpdateError.FirmwareUpdateFailed,
				OverTheAirUpdateProgressStatus.InvalidFirmwareFile => FirmwareUpdateError.InvalidFirmwareFile,
				OverTheAirUpdateProgressStatus.FirmwareUpdatedCancelledDeviceBusy => FirmwareUpdateError.FirmwareUpdatedCancelledDeviceBusy,
				OverTheAirUpdateProgressStatus.FirmwareFileMissing => FirmwareUpdateError.FirmwareFileMissing,
				OverTheAirUpdateProgressStatus.ButtonBroken => FirmwareUpdateError.ButtonBroken,
				OverTheAirUpdateProgressStatus.FlashingUnsupported => FirmwareUpdateError.FlashingUnsupported,
				OverTheAirUpdateProgressStatus.FirmwareUpdateWarning => FirmwareUpdateError.FirmwareUpdateWarning,
				OverTheAirUpdateProgressStatus.ProgrammingInterfaceWarning => FirmwareUpdateError.ProgrammingInterfaceWarning,
				_ => FirmwareUpdateError.NoError,
			};
		}
	}
}
