using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.ExternalServices;

namespace ServiceTool.Tests;

/// <summary>
/// Writes what the extraction of the licence archive would have written into the app's init_data_archive folder
/// (GUIDE "Licence"): license.dat (any bytes: the Combox refuses it) and initial_db.bin, the test data zipped and
/// AES-encrypted with the project's CompressService and EncryptionDecryptionProviderBouncy under the database
/// password that the Combox serves.
/// </summary>
public static class InitialDataArchive
{
    public static async Task Write(IFileSystemService fileSystem, string databasePassword, string initialSetupJson = "Data/initial_setup.json")
    {
        using var zip = new MemoryStream();
        using (var json = File.OpenRead(initialSetupJson))
        {
            await new CompressService(null, fileSystem).CreateZipFromFile(json, zip, "initial_setup.json");
        }

        var initialDb = new EncryptionDecryptionProviderBouncy().EncryptAes(zip.ToArray(), databasePassword);
        await fileSystem.WriteAllBytes(fileSystem.GetPath(SystemFolderType.Root, Path.Combine("init_data_archive", "initial_db.bin")), initialDb);
        await fileSystem.WriteAllBytes(fileSystem.GetPath(SystemFolderType.Assets, Path.Combine("init_data_archive", "license.dat")), new byte[] { 0 });
    }
}
