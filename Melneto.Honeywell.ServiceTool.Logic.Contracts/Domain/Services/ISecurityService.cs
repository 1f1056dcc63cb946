/*
 * Declares database locking, unlocking with a password, deletion of the database file and of
 * production and user files, and backup and restore of production data.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface ISecurityService
    {
        void LockDatabase();

        void UnlockDatabase(string password);

        void DeleteDatabaseFile();

        Task DeleteProductionFiles();

        Task DeleteUserFiles();

        Task BackupProductionData();

        Task RestoreProductionDataFromBackup();
    }
}
