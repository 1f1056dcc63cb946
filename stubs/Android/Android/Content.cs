// Stand-in for the Android host: Android.Content (+ .PM, .Res): contexts, intents as named values, a content
// resolver over file: URIs, packages and resources (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public abstract Resources Resources { get; }
        public abstract AssetManager Assets { get; }
        public abstract string PackageName { get; }
        public abstract PackageManager PackageManager { get; }
        public abstract ContentResolver ContentResolver { get; }

        public abstract Java.IO.File GetExternalFilesDir(string type);

        public abstract void StartActivity(Intent intent);

        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>
        /// Ignores the attribute set and ids in this stub and gives an empty array, unlike Android,
        /// which resolves them against the theme.
        /// </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new();
    }

    public class ContextWrapper : Context
    {
        protected ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context baseContext) => BaseContext = baseContext;

        internal void Attach(Context baseContext) => AttachBaseContext(baseContext);

        public override Resources Resources => BaseContext.Resources;
        public override AssetManager Assets => BaseContext.Assets;
        public override string PackageName => BaseContext.PackageName;
        public override PackageManager PackageManager => BaseContext.PackageManager;
        public override ContentResolver ContentResolver => BaseContext.ContentResolver;

        public override Java.IO.File GetExternalFilesDir(string type) => BaseContext.GetExternalFilesDir(type);

        public override void StartActivity(Intent intent) => BaseContext.StartActivity(intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        ClearTask = 0x8000,
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    /// <summary>An action (or an activity class) with data, flags and extras.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionOpenDocumentTree = "android.intent.action.OPEN_DOCUMENT_TREE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            ActivityType = type;
        }

        /// <summary>The activity class this intent starts; null for an action handled by another app.</summary>
        internal System.Type ActivityType { get; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string MimeType { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetType(string type)
        {
            MimeType = type;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type) => SetData(data).SetType(type);

        private Intent Put(string name, object value)
        {
            Extras ??= new Bundle();
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
    }

    /// <summary>Opens and creates the files behind file: URIs (this host has no content providers).</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.LocalPath());

        public Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(uri.LocalPath());

        /// <summary>File: URIs need no permission kept over restarts.</summary>
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags)
        {
        }

        /// <summary>Makes a new empty media file in the app's external folder and returns its URI.</summary>
        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            // The given URI and values are ignored in this stub and a .jpg file is always made;
            // Android inserts a row in the URI's provider and returns a content URI.
            var folder = Directory.CreateDirectory(Path.Combine(AndroidHost.ExternalStoragePath, "Media")).FullName;
            var path = Path.Combine(folder, $"{Guid.NewGuid():N}.jpg");
            File.Create(path).Dispose();
            return Android.Net.Uri.FromFile(new Java.IO.File(path));
        }

        /// <summary>
        /// Always throws in this stub; Android returns a cursor from the URI's provider.
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
            => throw new NotSupportedException("This host has no media store");

        public Android.Graphics.Bitmap LoadThumbnail(Android.Net.Uri uri, Size size, CancellationSignal signal)
        {
            // The size and the signal are ignored in this stub, so the whole image is decoded,
            // unlike Android, which scales the thumbnail to the size.
            var data = File.ReadAllBytes(uri.LocalPath());
            return Android.Graphics.BitmapFactory.DecodeByteArray(data, 0, data.Length);
        }
    }

    public class ContentValues : Java.Lang.Object
    {
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchAll = 0x20000
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        /// <summary>The installed package (an archive with the app's code as classes.dex).</summary>
        public string SourceDir { get; internal set; }
    }

    /// <summary>Knows the one installed app: its manifest and its package file.</summary>
    public class PackageManager : Java.Lang.Object
    {
        private readonly AndroidPackage _package;

        internal PackageManager(AndroidPackage package)
        {
            _package = package;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
            => new() { VersionName = Installed(packageName).VersionName, VersionCode = _package.VersionCode };

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
            => new() { SourceDir = Installed(packageName).SourceDir };

        /// <summary>The user grants what the app's manifest asks for.</summary>
        public Permission CheckPermission(string permName, string packageName)
            => Installed(packageName).Permissions.Contains(permName) ? Permission.Granted : Permission.Denied;

        /// <summary>
        /// Throws for any other name, also when called from CheckPermission, where Android answers
        /// Denied for an unknown package.
        /// </summary>
        private AndroidPackage Installed(string packageName)
            => packageName == _package.Name ? _package : throw new PackageManager.NameNotFoundException(packageName);

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private readonly AndroidPackage _package;

        internal Resources(AndroidPackage package)
        {
            _package = package;
        }

        internal ResourceTable Table => _package.Table;

        public DisplayMetrics DisplayMetrics { get; } = new();

        /// <summary>The app's resource id by name and kind (this host has no framework resources).</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
            => defPackage == _package.Name ? _package.Table.GetId(defType, name) : 0;

        /// <summary>
        /// Always 0 in this stub, and GetColor is always black, unlike Android, which reads the
        /// resource of the id.
        /// </summary>
        public int GetDimensionPixelSize(int id) => 0;

        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.Black;

        /// <summary>
        /// Any id gives a new empty drawable in this stub; Android loads the resource and throws
        /// NotFoundException for an unknown id.
        /// </summary>
        internal Drawable GetDrawable(int id) => new();

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        /// <summary>Styled attributes are not resolved on this host.</summary>
        public string GetString(int index) => null;
    }

    public class ColorStateList : Java.Lang.Object
    {
    }

    public class AssetManager : Java.Lang.Object
    {
    }
}
