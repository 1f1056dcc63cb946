/*
 * Checks the security service through the services that AppHost.Start registers. One test unlocks,
 * migrates, locks and unlocks the database again, following the stored app password throughout.
 * The other writes one blob in each of two storage modes and checks that deleting the user files
 * removes only the UsersFiles one.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross;
using Xunit;

namespace ServiceTool.Tests;

public class SecurityServiceTests
{
    [Fact]
    public void TheAppPasswordLocksAndUnlocksTheEncryptedDatabase()
    {
        AppHost.Start();
        var ioc = Mvx.IoCProvider;
        var security = ioc.Resolve<ISecurityService>();
        var settings = ioc.Resolve<ISettingsStorageService>();
        var storage = ioc.Resolve<IServiceToolDomainStorage>();
        security.UnlockDatabase("app password");
        // The schema is migrated only after the unlock, which gives the closing GetTypes call
        // tables to read and an empty list to return.
        storage.MigrateDatabase();
        Assert.Equal("app password", settings.AppDatabaseCurrentPassword);

        security.LockDatabase();
        Assert.Throws<InvalidOperationException>(() => storage.Boilers.GetTypes());
        // A wrong password fails with a SQLite error and, as the next assert shows, does not
        // replace the stored password.
        Assert.Throws<SQLite.SQLiteException>(() => security.UnlockDatabase("other password"));
        Assert.Equal("app password", settings.AppDatabaseCurrentPassword);

        security.UnlockDatabase("app password");
        Assert.Empty(storage.Boilers.GetTypes());
    }

    [Fact]
    public async Task DeletingTheUserFilesKeepsTheProductionFiles()
    {
        AppHost.Start();
        var ioc = Mvx.IoCProvider;
        ioc.Resolve<ISecurityService>().UnlockDatabase("app password");
        var blobs = ioc.Resolve<IBlobStoreService>();
        await blobs.WriteAllBytes(BlobStorageMode.ManualFiles, "manual.pdf", new byte[] { 1 });
        await blobs.WriteAllBytes(BlobStorageMode.UsersFiles, "photo.jpg", new byte[] { 2 });

        await ioc.Resolve<ISecurityService>().DeleteUserFiles();

        Assert.False(blobs.FileExists(BlobStorageMode.UsersFiles, "photo.jpg"));
        Assert.Equal(new byte[] { 1 }, await blobs.ReadAllBytes(BlobStorageMode.ManualFiles, "manual.pdf"));
    }
}
