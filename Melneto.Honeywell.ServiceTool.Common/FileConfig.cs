namespace Melneto.Honeywell.ServiceTool.Common
{
    /// <summary>
    /// File path config.
    /// </summary>
    public static class FileConfig
    {
        /// <summary>
        /// init_data_archive directory path
        /// </summary>
        public const string InitDataArchivePath = "init_data_archive";
    }
}
