/*
 * Asynchronously requests external storage write, external storage read and camera permissions,
 * each answering with a bool.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IRuntimePermissionsService
    {
        Task<bool> GetWriteExternalStorage();

        Task<bool> GetReadExternalStorage();

        Task<bool> GetCamera();
    }
}
