// The setup of tries and tests behind the licence check (README "Licence"): writes what the extraction of the licence
// archive would have written into the app's init_data_archive folder: license.dat (any bytes: the Combox refuses
// it) and initial_db.bin, the initial data zipped and AES-encrypted with the project's CompressService and
// EncryptionDecryptionProviderBouncy under the database password that the Combox serves. As in the maker's archive, the
// zip holds initial_setup.json and the files it names (firmware, manuals): the folder that holds the JSON.
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.ExternalServices;

public static class InitialDataArchive
{
    public static async Task Write(IFileSystemService fileSystem, string databasePassword, string initialSetupJson = "Data/initial_setup.json")
    {
        using var zip = new MemoryStream();
        await new CompressService(null, fileSystem).CreateZipFromFolder(Path.GetDirectoryName(Path.GetFullPath(initialSetupJson)), zip);

        // the folder that InitializeDataService.InitializeDataArchive extracts the archive into
        var folder = fileSystem.GetPath(SystemFolderType.CacheDirectory, "init_data_archive");
        await fileSystem.WriteAllBytes(Path.Combine(folder, "initial_db.bin"), new EncryptionDecryptionProviderBouncy().EncryptAes(zip.ToArray(), databasePassword));
        await fileSystem.WriteAllBytes(Path.Combine(folder, "license.dat"), new byte[] { 0 });
    }
}
