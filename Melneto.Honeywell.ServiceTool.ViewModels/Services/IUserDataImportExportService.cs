/*
 * Exports and imports user data through a file path or a stream; export reports a bool, import an
 * ImportResult.
 */
using System.IO;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public interface IUserDataImportExportService
    {
        Task<bool> PerformExport(string filePath);

        Task<bool> PerformExport(Stream outputStream);

        Task<ImportResult> PerformImport(string filePath);

        Task<ImportResult> PerformImport(Stream inputStream);

        string GetFileSuffix();

        string GetNextFileName();
    }
}
