/*
 * Yields a MediaFile picked from the picture or video library or taken with the camera, and
 * exposes UseUriAccess as a flag for callers to query.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;

using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public interface IPictureChooserService
    {
        bool UseUriAccess();

        Task<MediaFile> ChoosePictureFromLibrary();

        Task<MediaFile> ChooseVideoFromLibrary();

        Task<MediaFile> TakePicture();
    }
}
