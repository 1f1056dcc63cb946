namespace Melneto.Honeywell.ServiceTool.Localization
{
    /// <summary>
    /// Keys of the end device update texts.
    /// </summary>
    public static class UpdateEndDevice
    {
        public const string InstallUpdate = nameof(InstallUpdate);
        public const string FirmwareVersionParam = nameof(FirmwareVersionParam);
        public const string FirmwareVersionWithCRCParam = nameof(FirmwareVersionWithCRCParam);
    }
}
