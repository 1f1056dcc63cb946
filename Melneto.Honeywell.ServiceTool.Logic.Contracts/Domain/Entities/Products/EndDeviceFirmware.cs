/*
 * Firmware file for one end device, with version text, CRC and a release-notes key.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class EndDeviceFirmware : ProductBaseEntity
{
    [ForeignKey(typeof(EndDevice))]
    public int EndDeviceId { get; set; }
    public string File { get; set; }
    public string Version { get; set; }
    public string CRC { get; set; }

    public string ReleaseNotesLocalizedStringKey { get; set; }

    /// <summary>
    /// Not stored. It is parsed from Version on each access, so a change to Version shows at once.
    /// </summary>
    [Ignore]
    public FirmwareVersion FirmwareVersion => FirmwareVersion.Parse(Version);
}
