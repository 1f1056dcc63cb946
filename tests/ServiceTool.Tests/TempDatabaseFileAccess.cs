using Melneto.Xamarin.Infrastructure.SqlCipher;

namespace ServiceTool.Tests;

/// <summary>The database folder of a test: a new temporary folder.</summary>
public sealed class TempDatabaseFileAccess : IDatabaseFileAccess
{
    public string DatabaseFolderLocation { get; } = Directory.CreateTempSubdirectory("servicetool-db").FullName;

    public bool IsDatabaseFileExists(string databaseFilename) => File.Exists(Path.Combine(DatabaseFolderLocation, databaseFilename));

    public void DeleteDatabaseFile(string databaseFilename) => File.Delete(Path.Combine(DatabaseFolderLocation, databaseFilename));

    public Task BackupDatabase(string sourceFileName, string destinationFileName) => throw new NotSupportedException();

    public Task RestoreDatabase(string backupFileName, string destinationFileName) => throw new NotSupportedException();
}
