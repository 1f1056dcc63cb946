/*
 * Holds standard MIME type strings for PDF, CSV, ZIP and raw binary content as constants.
 */
namespace Melneto.Honeywell.ServiceTool.Common
{
    public class MineType
    {
        public const string PDF = "application/pdf";
        public const string CSV = "text/csv";
        public const string ZIP = "application/zip";
        /// <summary>
        /// Generic binary type, usable for data matching none of the other formats.
        /// </summary>
        public const string BIN = "application/octet-stream";
    }
}
