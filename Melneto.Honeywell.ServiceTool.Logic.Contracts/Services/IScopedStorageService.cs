/*
 * Reports whether scoped storage applies and asynchronously returns strings for a database file, a
 * user data file, a saved user data file from a suggested name, and a document tree.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IScopedStorageService
    {
        bool UseScopedStorage();

        Task<string> LoadDatabaseFile();

        Task<string> LoadUserDataFile();

        Task<string> SaveUserDataFile(string fileNameSuggestion);

        Task<string> GetDocumentTree(bool existingOnly = false);

        Task ChangeDocumentTree();
    }
}
