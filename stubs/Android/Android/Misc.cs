// Stand-in for the Android host: Android.Util, .Text, .Net, .Provider, .Database, .Media, .Webkit, the framework's
// resource ids and the namespaces Melneto.Honeywell.ServiceTool.Droid imports without using (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.Views;
using Java.Lang;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The framework's resource ids.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
        }
    }
}

namespace Android.Util
{
    /// <summary>The attributes a layout gives a view.</summary>
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Density is fixed at 1 in this stub, so ApplyDimension returns dip values unchanged; on
        /// Android it is the screen's density, such as 2 or 3, and 10 dip becomes 20 or 30 px.
        /// </summary>
        public float Density { get; } = 1f;
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
            => unit == ComplexUnitType.Dip ? value * metrics.Density : value;
    }

    public static class Log
    {
        /// <summary>
        /// Writes to the .NET debug output and returns 0, where Android writes to logcat and
        /// returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine($"{tag}: {msg}");
            return 0;
        }
    }

    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }
}

namespace Android.Text
{
    public interface IInputFilter
    {
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// The max is ignored in this stub, so no length limit applies; Android's LengthFilter cuts
        /// input to max characters.
        /// </summary>
        public InputFilterLengthFilter(int max)
        {
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after)
        {
        }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _value;

        private Uri(string value)
        {
            _value = value;
        }

        public static Uri Parse(string uriString) => new(uriString);

        public static Uri FromFile(Java.IO.File file) => new(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme => _value.Contains(':') ? _value.Substring(0, _value.IndexOf(':')) : null;

        public string Path => System.Uri.TryCreate(_value, UriKind.Absolute, out var uri) ? System.Uri.UnescapeDataString(uri.AbsolutePath) : _value;

        public override string ToString() => _value;

        /// <summary>The file a file: URI names (this host has no content providers).</summary>
        internal string LocalPath() => Scheme == "file" ? Path : throw new FileNotFoundException($"No content provider for {_value}");
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }

            public static class ImageColumns
            {
                public const string Id = "_id";
                public const string Data = "_data";
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/video/media");
            }

            public static class VideoColumns
            {
                public const string Id = "_id";
                public const string Data = "_data";
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetColumnIndexOrThrow(string columnName);
    }
}

namespace Android.Media
{
    public enum ThumbnailKind
    {
        MiniKind = 1,
        FullScreenKind = 2
    }

    public static class ThumbnailUtils
    {
        /// <summary>This host cannot decode videos: null, as Android answers for a video it cannot read.</summary>
        public static Android.Graphics.Bitmap CreateVideoThumbnail(string filePath, ThumbnailKind kind) => null;
    }
}

namespace Android.Webkit
{
    public interface IValueCallback
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }

    /// <summary>Holds the page; no script runs on this host. A loaded page reports 100% to the chrome client.</summary>
    public class WebView : ViewGroup
    {
        private WebChromeClient _chromeClient;

        public WebView(Android.Content.Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new();

        public static void SetWebContentsDebuggingEnabled(bool enabled)
        {
        }

        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;

        public void LoadData(string data, string mimeType, string encoding) => _chromeClient?.OnProgressChanged(this, 100);

        /// <summary>
        /// resultCallback is never invoked in this stub, while Android's WebView calls it with the
        /// script's result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
        }
    }
}

namespace Android.Nfc
{
    public sealed class NfcAdapter : Java.Lang.Object
    {
    }
}

namespace Android.Hardware.Lights
{
    public sealed class Light : Java.Lang.Object
    {
    }
}
