/*
 * Firmware file record. Its Version text is parsed into a FirmwareVersion each time that property
 * is read, and the parsed value is never stored.
 */
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ComboxFirmware : ProductBaseEntity
{
    public string File { get; set; }
    public string Version { get; set; }

    [Ignore]
    public FirmwareVersion FirmwareVersion => FirmwareVersion.Parse(Version);
}
