/*
 * Produces JPEG byte arrays for previews: a scaled photo from bytes, a thumbnail from a video
 * path, or a resolver-supplied thumbnail for a media URI. The first two scale the source so its
 * longer side matches the requested width (landscape) or height (portrait or square), keeping the
 * aspect ratio. Quality is passed straight to Bitmap.Compress.
 */
using Android.Graphics;
using Android.Media;
using Android.Provider;
using Android.Util;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using System.IO;
using Application = Android.App.Application;

namespace Droid.Services
{
    public class PhotoResizeService : IPhotoResizeService
    {
        public byte[] ResizeImage(byte[] imageData, int width, int height, int quality)
        {
            // Load the bitmap
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            double originalWidth = originalImage.Width;
            double originalHeight = originalImage.Height;

            double resizeRatio;
            // Only one target dimension is used per image. Example: 4000x3000 with width 800 gives
            // a ratio of 0.2 and 800x600; 3000x4000 with height 800 gives 600x800. A source
            // smaller than the target is scaled up.
            if (originalWidth > originalHeight)
            {
                resizeRatio = width/originalWidth;
            }
            else
            {
                resizeRatio = height/ originalHeight;
            }

            var newHeight  = originalHeight * resizeRatio;
            var newWidth = originalWidth * resizeRatio;

            // The casts truncate fractional sizes; false turns off bilinear filtering.
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, false);

            using (var streamNew = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, quality, streamNew);
                // Both bitmaps are recycled and disposed after compression, releasing their native
                // pixel memory at once; they cannot be used after this point.
                resizedImage.Recycle();
                originalImage.Recycle();
                resizedImage.Dispose();
                originalImage.Dispose();
                return streamNew.ToArray();
            }
        }

        public byte[] GenerateVideoThumbnail(string videoUrl, int width, int height, int quality)
        {
            // Returns null when the platform cannot produce a thumbnail for the path.
            Bitmap originalImage = ThumbnailUtils.CreateVideoThumbnail(videoUrl, ThumbnailKind.FullScreenKind);
            if (originalImage == null)
                return null;
            double originalWidth = originalImage.Width;
            double originalHeight = originalImage.Height;

            double resizeRatio;
            if (originalWidth > originalHeight)
            {
                resizeRatio = width / originalWidth;
            }
            else
            {
                resizeRatio = height / originalHeight;
            }

            var newHeight = originalHeight * resizeRatio;
            var newWidth = originalWidth * resizeRatio;

            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, false);

            using (var streamNew = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, quality, streamNew);
                return streamNew.ToArray();
            }
        }

        public byte[] GenerateVideoThumbnailFromUri(string videoUriString, int width, int height, int quality)
        {
            var uri = Android.Net.Uri.Parse(videoUriString);
            // The resolver sizes the thumbnail itself; the result is compressed as returned, with
            // no ratio scaling here.
            Bitmap originalImage = Application.Context.ContentResolver.LoadThumbnail(uri, new Size(width, height), null);
            if (originalImage == null)
                return null;

            using (var streamNew = new MemoryStream())
            {
                originalImage.Compress(Bitmap.CompressFormat.Jpeg, quality, streamNew);
                return streamNew.ToArray();
            }
        }
    }
}
