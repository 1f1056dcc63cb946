/*
 * Locates the license file in an "init_data_archive" subfolder of the assets folder, and can
 * either read its bytes or check that it exists. Both methods build the path the same way, so
 * changing the folder or file name means editing both.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using System.IO;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Services
{
    public class LicenseService : ILicenseService
    {
        private const string LicenseFileName = "license.dat";

        private readonly IFileSystemService _fileSystemService;

        public LicenseService(IFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public async Task<byte[]> GetLicenseFile()
        {
            var licenseFile = Path.Combine("init_data_archive", LicenseFileName);
            licenseFile = _fileSystemService.GetPath(SystemFolderType.Assets, licenseFile);

            // Uses the ReadAllBytes overload without a password argument, unlike the blob store
            // reads, which pass the app database password.
            return await _fileSystemService.ReadAllBytes(licenseFile);
        }

        public bool LicenseFileExists()
        {
            var licenseFile = Path.Combine("init_data_archive", LicenseFileName);
            // Whether the file exists is only checked here; GetLicenseFile does not call this
            // first, so callers check before reading.
            licenseFile= _fileSystemService.GetPath(SystemFolderType.Assets, licenseFile);

            return _fileSystemService.IsFileExists(licenseFile);
        }
    }
}
