/*
 * Holds fixed folder and file names; data logging and user-data export reuse the reports folder
 * name, so their output shares one location.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Services
{
    public static class FileSystemNamesService
    {
        public static string ReportsFolder => "iXTool_Reports";

        public static string DataLoggingFolder => ReportsFolder;

        public static string UserDataExportFolder => ReportsFolder;

        public static string PdfTempFile => "tmp/manual.pdf";

        public static string CopyDatabaseFile => "copyDatabase.bin";
    }
}
