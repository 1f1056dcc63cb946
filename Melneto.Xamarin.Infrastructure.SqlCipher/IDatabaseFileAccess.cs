/*
 * Declares database file operations: the folder location, checking whether a file exists, deleting
 * it, and asynchronous backup and restore by file name.
 */
using System.Threading.Tasks;

namespace Melneto.Xamarin.Infrastructure.SqlCipher;

public interface IDatabaseFileAccess
{
    string DatabaseFolderLocation { get; }
    bool IsDatabaseFileExists(string databaseFilename);
    void DeleteDatabaseFile(string databaseFilename);

    Task BackupDatabase(string sourceFileName, string destinationFileName);
    Task RestoreDatabase(string backupFileName, string destinationFileName);
}
