/*
 * Lets shared code pick an image or video from the gallery, or take a camera photo, and await the
 * result as a MediaFile. Each request checks a runtime permission, stores a TaskCompletionSource,
 * starts an activity under its own request code and awaits the source. MvvmCross delivers the
 * activity result to ProcessMvxIntentResult, which routes it to ProcessPictureUri to complete and
 * clear that source. Media bytes are read fully into memory; on Android 10 and later the file name
 * comes from the URI string, while older versions resolve a file path through MediaStore.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Provider;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Base;
using System;
using System.IO;
using System.Threading.Tasks;


namespace Droid.Services
{
    public class PictureChooserService   //https://developer.xamarin.com/recipes/android/resources/general/choose_image_from_gallery/
        : MvxAndroidTask, IPictureChooserService
    {
        /// <summary>
        /// Distinct request codes tell ProcessMvxIntentResult which request an activity result
        /// answers; results with any other code are ignored.
        /// </summary>
        private const int ChoosePictureActivityRequestCode = 10;
        private const int ChooseVideoActivityRequestCode = 20;
        private const int TakePictureActivityRequestCode = 30;

        // fields
        private Android.Net.Uri _cachedUriLocation;

        /// <summary>
        /// Non-null while a request is pending; ProcessPictureUri resets it to null so the next
        /// request can start.
        /// </summary>
        private TaskCompletionSource<MediaFile?>? _taskCompletionSource;

        /// <summary>
        /// True on Android 10 (Q) and later, where LoadImage skips the file-path lookup.
        /// </summary>
        public bool UseUriAccess()
        {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
            {
                return true;
            }
            return false;
        }

        public async Task<MediaFile?> ChoosePictureFromLibrary()
        {
            // Rejects a new request while another one is pending, since all requests share this
            // single completion source.
            if (_taskCompletionSource != null)
            {
                throw new InvalidOperationException("Cannot choose picture when another choose request is pending");
            }

            var runtimePermissionsService = Mvx.IoCProvider.Resolve<IRuntimePermissionsService>();
            bool isHasPermissions = await runtimePermissionsService.GetReadExternalStorage();
            // A denied permission returns null without starting an activity or touching the
            // completion source.
            if (!isHasPermissions)
            {
                return null;
            }

            _taskCompletionSource = new TaskCompletionSource<MediaFile?>();

            var picturePickIntent = new Intent(Intent.ActionGetContent, MediaStore.Images.Media.ExternalContentUri);
            picturePickIntent.SetType("image/*");


            StartActivityForResult(ChoosePictureActivityRequestCode, picturePickIntent);

            // Completes when ProcessPictureUri sets either a MediaFile or null.
            return await _taskCompletionSource.Task;
        }

        public async Task<MediaFile?> ChooseVideoFromLibrary()
        {
            if (_taskCompletionSource != null)
            {
                throw new InvalidOperationException("Cannot choose video when another choose request is pending");
            }

            var runtimePermissionsService = Mvx.IoCProvider.Resolve<IRuntimePermissionsService>();
            bool isHasPermissions = await runtimePermissionsService.GetReadExternalStorage();
            if (!isHasPermissions)
            {
                return null;
            }

            _taskCompletionSource = new TaskCompletionSource<MediaFile?>();

            var videoPickIntent = new Intent(Intent.ActionGetContent, MediaStore.Video.Media.ExternalContentUri);
            videoPickIntent.SetType("video/*");

            StartActivityForResult(ChooseVideoActivityRequestCode, videoPickIntent);

            return await _taskCompletionSource.Task;
        }


        public async Task<MediaFile?> TakePicture()
        {
            if (_taskCompletionSource != null)
            {
                throw new InvalidOperationException("Cannot take picture when another choose request is pending");
            }
            var runtimePermissionsService = Mvx.IoCProvider.Resolve<IRuntimePermissionsService>();
            bool isHasPermissions = await runtimePermissionsService.GetCamera();
            if (!isHasPermissions)
            {
                return null;
            }

            _taskCompletionSource = new TaskCompletionSource<MediaFile?>();

            var takePictureIntent = new Intent(MediaStore.ActionImageCapture);

            // The camera writes into this pre-inserted MediaStore entry. The result intent carries
            // no data URI, so ProcessMvxIntentResult reads the location back from this field.
            _cachedUriLocation = GetNewImageUri();

            takePictureIntent.PutExtra(MediaStore.ExtraOutput, _cachedUriLocation);
            takePictureIntent.PutExtra("outputFormat", (Bitmap.CompressFormat.Jpeg).ToString());
            takePictureIntent.PutExtra("return-data", true);
            StartActivityForResult(TakePictureActivityRequestCode, takePictureIntent);

            return await _taskCompletionSource.Task;
        }

        /// <summary>
        /// Inserts an empty row into the external images table and returns its content URI as the
        /// camera's output target.
        /// </summary>
        private Android.Net.Uri GetNewImageUri()
        {
            ContentValues contentValues = new ContentValues();
            var mvxAndroidGlobals = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>();
            return mvxAndroidGlobals.ApplicationContext.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, contentValues);
        }

        /// <summary>
        /// Chooses the URI by request code: gallery results carry it in the intent data, and camera
        /// results use the cached location. Only the video request code marks the result as video.
        /// </summary>
        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            Android.Net.Uri? uri = null;
            switch (result.RequestCode)
            {
                case ChoosePictureActivityRequestCode:
                case ChooseVideoActivityRequestCode:
                    uri = result.Data?.Data;
                    break;
                case TakePictureActivityRequestCode:
                    uri = _cachedUriLocation;
                    break;
                default:
                    return;
            }

            ProcessPictureUri(result, uri, result.RequestCode == ChooseVideoActivityRequestCode);
        }

        /// <summary>
        /// Any outcome other than a loaded file completes the pending task with null. That includes
        /// a cancelled activity, an empty URI path, a null file, or an exception during loading.
        /// The finally block then clears the source, and an exception still propagates after the
        /// task has completed.
        /// </summary>
        private void ProcessPictureUri(MvxIntentResultEventArgs result, Android.Net.Uri? uri, bool video)
        {
            if (_taskCompletionSource == null)
            {
                return;
            }

            bool completed = false;

            try
            {
                if (result.ResultCode != Result.Ok)
                {
                    return;
                }

                if (string.IsNullOrEmpty(uri?.Path))
                {
                    return;
                }

                var mediaFile = LoadImage(uri, video);

                if (mediaFile == null)
                {
                    return;
                }

                completed = true;
                _taskCompletionSource.SetResult(mediaFile);
                return;
            }
            finally
            {
                if (!completed)
                {
                    _taskCompletionSource.SetResult(null);
                }

                _taskCompletionSource = null;
            }
        }

        /// <summary>
        /// On Android 10 and later the URI is kept and the name comes from GetFileNameFromUri.
        /// Earlier versions resolve a file path, and for video OriginalPath is set instead of
        /// OriginalUriString. Images carry only data and name.
        /// </summary>
        private MediaFile? LoadImage(Android.Net.Uri uri, bool video)
        {
            if (UseUriAccess())
            {
                string filename = Mvx.IoCProvider.Resolve<IFileSystemService>().GetFileNameFromUri(uri.ToString());
                if (video)
                {
                    return new MediaVideoFile
                    {
                        Data = LoadInMemoryBitmap(uri),
                        Name = filename,
                        OriginalPath = null,
                        OriginalUriString = uri.ToString()
                    };
                }
                else
                {
                    return new MediaImageFile
                    {
                        Data = LoadInMemoryBitmap(uri),
                        Name = filename,
                    };
                }
            }

            string file = GetFileLocation(uri, video);

            if (video)
            {
                return new MediaVideoFile
                {
                    Data = LoadInMemoryBitmap(uri),
                    Name = System.IO.Path.GetFileName(file),
                    OriginalPath = file,
                    OriginalUriString = null
                };
            }
            else
            {
                return new MediaImageFile
                {
                    Data = LoadInMemoryBitmap(uri),
                    Name = System.IO.Path.GetFileName(file),
                };
            }
        }

        /// <summary>
        /// Copies the content's raw bytes without decoding them, so video files are also read
        /// whole.
        /// </summary>
        private byte[] LoadInMemoryBitmap(Android.Net.Uri uri)
        {
            using (var memStream = new MemoryStream())
            {
                using (var stream = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext.ContentResolver.OpenInputStream(uri))
                {
                    stream.CopyTo(memStream);
                }
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// Treats column 0 of the picked URI's row as a document id whose text after the last ':'
        /// is the MediaStore row id: "image:42" gives "42". An id without ':' is used whole,
        /// because LastIndexOf returns -1. That id then selects the row in the external image or
        /// video table, whose data column holds the file path.
        /// </summary>
        private string GetFileLocation(Android.Net.Uri? uri, bool video)
        {
            string id;
            string selection = (video ? MediaStore.Video.VideoColumns.Id : MediaStore.Images.ImageColumns.Id) + " =? ";

            using (ICursor cursor = Application.Context.ContentResolver.Query(uri, null, null, null, null))
            {
                cursor.MoveToFirst();
                string documentId = cursor.GetString(0);
                id = documentId.Substring(documentId.LastIndexOf(":", StringComparison.Ordinal) + 1);
            }

            using (ICursor cursor = Application.Context.ContentResolver.Query(video ? MediaStore.Video.Media.ExternalContentUri : MediaStore.Images.Media.ExternalContentUri,
                                                null, selection, new string[] { id }, null))
            {
                int dataIndex = cursor.GetColumnIndexOrThrow(video ? MediaStore.Video.VideoColumns.Data : MediaStore.Images.ImageColumns.Data);
                cursor.MoveToFirst();
                return cursor.GetString(dataIndex);
            }
        }
    }
}
