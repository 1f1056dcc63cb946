/*
 * Base for one step of a reflash sequence: derived tasks implement Execute and share the mapping
 * that turns a FirmwareUpdateException into user-facing text.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash;

public abstract class ReflashTask
{
    /// <summary>
    /// Looked up once, when the type is first used, so the text stays fixed even if the language
    /// changes later.
    /// </summary>
    protected static readonly string DefaultExceptionMessage = LocalizedStrings.GetString("ComboxReflashEndedWithError");

    public abstract Task Execute();

    /// <summary>
    /// Maps the error code to a localized message. OtaFailed and Invalid share one text. Any code
    /// not listed, such as a newly added enum value, falls back to the default reflash error
    /// message.
    /// </summary>
    public string GetLocalizedMessageForError(FirmwareUpdateException error)
    {
        switch (error.Error)
        {
            case FirmwareUpdateError.DeviceIsBussy:
                return LocalizedStrings.GetString("FirmwareUpdateCancelledDeviceIsBussy");
            case FirmwareUpdateError.FileMissing:
                return LocalizedStrings.GetString("FirmwareFileIsMissing");
            case FirmwareUpdateError.InvalidFile:
                return LocalizedStrings.GetString("InvalidFirmwareFile");
            case FirmwareUpdateError.ButtonBroken:
                return LocalizedStrings.GetString("ComboxButtonIsBroken");
            case FirmwareUpdateError.Timeout:
                return LocalizedStrings.GetString("TimeoutExceeded");
            case FirmwareUpdateError.OtaFailed:
            case FirmwareUpdateError.Invalid:
                return LocalizedStrings.GetString("FirmwareUpdateFailed");
            case FirmwareUpdateError.UpdateNotSupported:
                return LocalizedStrings.GetString("FirmwareUpdateNotSupported");
            case FirmwareUpdateError.CommunicationError:
                return LocalizedStrings.GetString("FirmwareFailedCheckProgrammingCable");
            default:
                return DefaultExceptionMessage;
        }
    }
}
