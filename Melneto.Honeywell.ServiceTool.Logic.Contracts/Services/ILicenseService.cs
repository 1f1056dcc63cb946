/*
 * Checks for a license file and returns its contents as bytes.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface ILicenseService
    {
        bool LicenseFileExists();

        Task<byte[]> GetLicenseFile();
    }
}
