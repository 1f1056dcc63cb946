/*
 * Produces resized image bytes, or video thumbnail bytes from a URL or URI string, at a given
 * width, height and quality.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
    public interface IPhotoResizeService
    {
        byte[] ResizeImage(byte[] imageData, int width, int height, int quality);
        byte[] GenerateVideoThumbnail(string videoUrl, int width, int height, int quality);
        byte[] GenerateVideoThumbnailFromUri(string videoUriString, int width, int height, int quality);
    }
}
