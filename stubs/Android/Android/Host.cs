// Stand-in for the Android host: the device's own part, which no Android API exposes: it installs the app from
// the files beside its assembly (README-seam.md), creates the application in a data folder, starts activities
// with their lifecycle, keeps the shown windows and the intents handed to other apps, and lets a test act as the
// user (options menu, back key, another app's result).
using System.IO.Compression;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;

namespace Android.App
{
    /// <summary>This host's device: one app, one task of activities, the windows shown over them.</summary>
    public static class AndroidHost
    {
        private static readonly object Sync = new();
        private static readonly List<Activity> ActivityStack = new();
        private static readonly List<(Java.Lang.Object Window, Activity Owner)> ShownWindows = new();
        private static readonly List<Intent> OtherApps = new();
        private static (Activity Activity, int RequestCode)? _pendingResult;
        private static string _folder;
        private static IDisposable _process; // the started app's services (its container)

        public static Application Application { get; private set; }

        /// <summary>The task's activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (Sync)
                {
                    return ActivityStack.ToList();
                }
            }
        }

        public static Activity TopActivity
        {
            get
            {
                lock (Sync)
                {
                    return ActivityStack.LastOrDefault();
                }
            }
        }

        /// <summary>Dialogs and popups being shown over the top activity (those of a covered activity are hidden), the newest last.</summary>
        public static IReadOnlyList<Java.Lang.Object> Windows
        {
            get
            {
                lock (Sync)
                {
                    return ShownWindows.Where(w => w.Owner == ActivityStack.LastOrDefault()).Select(w => w.Window).ToList();
                }
            }
        }

        /// <summary>Intents for actions no activity of the app handles (mail, viewer, gallery, camera...), oldest first.</summary>
        public static IReadOnlyList<Intent> OtherAppIntents
        {
            get
            {
                lock (Sync)
                {
                    return OtherApps.ToList();
                }
            }
        }

        internal static string ExternalStoragePath => Path.Combine(_folder, "external");

        /// <summary>Installs the app of TApplication's assembly with its data in <paramref name="folder"/> and runs the
        /// application's OnCreate, in a new process (the one of an app started before ends). The app's home (what .NET's
        /// UserProfile folder gives) is folder/files.</summary>
        public static TApplication StartApplication<TApplication>(string folder) where TApplication : Application, new()
        {
            lock (Sync)
            {
                EndProcess();
                ActivityStack.Clear();
                ShownWindows.Clear();
                OtherApps.Clear();
                _pendingResult = null;
                _folder = Path.GetFullPath(folder);
                var home = Directory.CreateDirectory(Path.Combine(_folder, "files")).FullName;
                System.Environment.SetEnvironmentVariable("HOME", home);

                var package = new AndroidPackage(typeof(TApplication).Assembly, _folder);
                var application = new TApplication();
                application.Attach(new PackageContext(package));
                Application = application;
                application.OnCreate();
                _process = MvvmCross.Mvx.IoCProvider as IDisposable;
                return application;
            }
        }

        /// <summary>The system ends the app's process: the services the app made are disposed, and with them the work
        /// they hold (the Combox client's connection check).</summary>
        public static void EndProcess()
        {
            lock (Sync)
            {
                _process?.Dispose();
                _process = null;
            }
        }

        /// <summary>Closes the app, as the user who swipes it away: its activities finish, the top one first.</summary>
        public static void CloseApplication()
        {
            lock (Sync)
            {
                ActivityStack.AsEnumerable().Reverse().ToList().ForEach(Destroy);
            }
        }

        /// <summary>Starts the activity marked [Activity(MainLauncher = true)], as a tap on the app's icon does.</summary>
        public static Activity StartLauncher()
        {
            var launcher = Application.GetType().Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher))
                ?? throw new ActivityNotFoundException("The app has no launcher activity");
            StartActivity(new Intent(Application, launcher));
            return TopActivity;
        }

        /// <summary>The top activity's options menu, as the action bar shows it.</summary>
        public static IMenu OptionsMenu => TopActivity?.OptionsMenu;

        /// <summary>Taps the options menu item with this id (or the toolbar's home button: Android.Resource.Id.Home).</summary>
        public static bool SelectOptionsItem(int itemId)
        {
            var activity = TopActivity;
            var item = activity.OptionsMenu?.FindItem(itemId)
                       ?? (itemId == Resource.Id.Home ? new MenuItem(itemId, null) : throw new ArgumentException($"No options menu item {itemId}"));
            return activity.PerformOptionsItemSelected(item);
        }

        /// <summary>The back key acts on the top activity: cancels its newest dialog (if cancelable), dismisses its
        /// newest popup, else goes back from it.</summary>
        public static void PressBack()
        {
            switch (Windows.LastOrDefault())
            {
                case Dialog dialog:
                    if (dialog.Cancelable)
                    {
                        dialog.Cancel();
                    }

                    break;
                case Widget.PopupWindow popup:
                    popup.Dismiss();
                    break;
                default:
#pragma warning disable CS0612
                    TopActivity?.OnBackPressed();
#pragma warning restore CS0612
                    break;
            }
        }

        /// <summary>The other app opened by the last StartActivityForResult finishes with this result.</summary>
        public static void SetActivityResult(Result resultCode, Intent data)
        {
            var pending = _pendingResult ?? throw new InvalidOperationException("No activity waits for a result");
            _pendingResult = null;
            pending.Activity.DispatchActivityResult(pending.RequestCode, resultCode, data);
        }

        internal static void AddWindow(Java.Lang.Object window)
        {
            lock (Sync)
            {
                ShownWindows.Add((window, ActivityStack.LastOrDefault())); // a window belongs to the activity it is shown over
            }
        }

        internal static bool RemoveWindow(Java.Lang.Object window)
        {
            lock (Sync)
            {
                return ShownWindows.RemoveAll(w => w.Window == window) > 0;
            }
        }

        internal static void StartActivityForResult(Activity activity, Intent intent, int requestCode)
        {
            lock (Sync)
            {
                _pendingResult = (activity, requestCode);
                StartActivity(intent);
            }
        }

        /// <summary>Creates and resumes the intent's activity over the current one (ClearTask/ClearTop finish
        /// activities first, a NoHistory activity goes when another covers it); a SingleTask activity in the task
        /// comes back instead: the activities above it finish and it resumes. An action goes to another app.</summary>
        internal static void StartActivity(Intent intent)
        {
            lock (Sync)
            {
                if (intent.ActivityType == null)
                {
                    OtherApps.Add(intent);
                    return;
                }

                var existing = AttributeOf(intent.ActivityType)?.LaunchMode == LaunchMode.SingleTask
                    ? ActivityStack.FirstOrDefault(a => a.GetType() == intent.ActivityType) : null;
                var clearFrom = intent.Flags.HasFlag(ActivityFlags.ClearTask) ? 0
                    : existing != null ? ActivityStack.IndexOf(existing) + 1
                    : intent.Flags.HasFlag(ActivityFlags.ClearTop) ? ActivityStack.FindIndex(a => a.GetType() == intent.ActivityType) : -1;
                if (clearFrom >= 0)
                {
                    foreach (var finished in ActivityStack.Skip(clearFrom).Reverse().ToList())
                    {
                        Destroy(finished);
                    }
                }

                if (existing != null && ActivityStack.Contains(existing))
                {
                    existing.PerformResume(); // keeps its view model: the new intent's is not shown
                    return;
                }

                var previous = ActivityStack.LastOrDefault();
                previous?.PerformPause();

                var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
                activity.Intent = intent;
                activity.Attach(Application);
                ActivityStack.Add(activity);
                try
                {
                    activity.PerformCreate();
                }
                catch
                {
                    ActivityStack.Remove(activity);
                    previous?.PerformResume();
                    throw;
                }

                if (previous != null && ActivityStack.Contains(previous) && IsNoHistory(previous))
                {
                    Destroy(previous);
                }

                if (ActivityStack.LastOrDefault() == activity)
                {
                    activity.PerformResume();
                }
            }
        }

        internal static void Finish(Activity activity)
        {
            lock (Sync)
            {
                if (!ActivityStack.Contains(activity))
                {
                    return;
                }

                var wasTop = ActivityStack.LastOrDefault() == activity;
                Destroy(activity);
                if (wasTop)
                {
                    ActivityStack.LastOrDefault()?.PerformResume();
                }
            }
        }

        private static void Destroy(Activity activity)
        {
            ActivityStack.Remove(activity);
            activity.PerformDestroy();
            ShownWindows.RemoveAll(w => w.Owner == activity); // its windows are gone with it
        }

        private static bool IsNoHistory(Activity activity) => AttributeOf(activity.GetType())?.NoHistory == true;

        private static ActivityAttribute AttributeOf(Type activityType)
            => activityType.GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>().FirstOrDefault();

        /// <summary>The context the application wraps: the installed package on this host.</summary>
        private sealed class PackageContext : Context
        {
            private readonly AndroidPackage _package;

            public PackageContext(AndroidPackage package)
            {
                _package = package;
                Resources = new Resources(package);
                PackageManager = new PackageManager(package);
            }

            public override Resources Resources { get; }
            public override AssetManager Assets { get; } = new();
            public override string PackageName => _package.Name;
            public override PackageManager PackageManager { get; }
            public override ContentResolver ContentResolver { get; } = new();

            public override Java.IO.File GetExternalFilesDir(string type)
                => new(Directory.CreateDirectory(Path.Combine(ExternalStoragePath, "Android", "data", _package.Name, "files", type ?? string.Empty)).FullName);

            public override void StartActivity(Intent intent) => AndroidHost.StartActivity(intent);
        }
    }
}

namespace Android
{
    /// <summary>The installed app, read from the files beside its assembly: AndroidManifest.xml (package, versionName,
    /// versionCode, uses-permission) and the layouts under Resources/layout; its package file (base.apk) is written in the data folder.</summary>
    internal sealed class AndroidPackage
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public AndroidPackage(Assembly assembly, string folder)
        {
            var directory = Path.GetDirectoryName(assembly.Location);
            var manifestPath = Path.Combine(directory, "AndroidManifest.xml");
            var manifest = File.Exists(manifestPath) ? XDocument.Load(manifestPath).Root : null;
            Name = (string)manifest?.Attribute("package") ?? assembly.GetName().Name.ToLowerInvariant();
            VersionName = (string)manifest?.Attribute(AndroidNs + "versionName") ?? assembly.GetName().Version?.ToString(3);
            VersionCode = (int?)manifest?.Attribute(AndroidNs + "versionCode") ?? 1;
            Permissions = manifest?.Elements("uses-permission").Select(p => (string)p.Attribute(AndroidNs + "name")).ToHashSet() ?? new HashSet<string>();
            Table = new ResourceTable(assembly, Path.Combine(directory, "Resources", "layout"));

            // the package file holds the app's code as classes.dex, dated when the app was built
            SourceDir = Path.Combine(folder, "base.apk");
            File.Delete(SourceDir);
            using var apk = ZipFile.Open(SourceDir, ZipArchiveMode.Create);
            apk.CreateEntry("classes.dex").LastWriteTime = File.GetLastWriteTime(assembly.Location);
        }

        public string Name { get; }
        public string VersionName { get; }
        public int VersionCode { get; }
        public ISet<string> Permissions { get; }
        public string SourceDir { get; }
        public ResourceTable Table { get; }
    }

    /// <summary>The app's resource ids: the const int fields of the classes nested in
    /// _Microsoft.Android.Resource.Designer.ResourceConstant (or a class deriving from it) in the app's assembly.</summary>
    internal sealed class ResourceTable
    {
        private readonly Dictionary<string, Dictionary<string, int>> _ids = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, string> _layoutFiles = new();

        public ResourceTable(Assembly assembly, string layoutFolder)
        {
            foreach (var kind in assembly.GetTypes().Where(t => t.IsNested && IsResourceClass(t.DeclaringType)))
            {
                if (!_ids.TryGetValue(kind.Name, out var names))
                {
                    _ids[kind.Name] = names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                }

                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    names[field.Name] = (int)field.GetRawConstantValue();
                }
            }

            var files = Directory.Exists(layoutFolder)
                ? Directory.GetFiles(layoutFolder, "*.xml").ToDictionary(Path.GetFileNameWithoutExtension, StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, string>();
            if (_ids.TryGetValue("Layout", out var layouts))
            {
                foreach (var (name, id) in layouts)
                {
                    if (files.TryGetValue(name, out var file))
                    {
                        _layoutFiles[id] = file;
                    }
                }
            }
        }

        private static bool IsResourceClass(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.FullName == "_Microsoft.Android.Resource.Designer.ResourceConstant")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The id of a resource by its kind as in XML (id, layout, dimen, attr...) and name; 0 if there is none.</summary>
        public int GetId(string kind, string name)
        {
            var className = kind switch { "dimen" => "Dimension", "attr" => "Attribute", _ => kind };
            return _ids.TryGetValue(className, out var names) && names.TryGetValue(name, out var id) ? id : 0;
        }

        /// <summary>The id a reference names: @+id/x, @id/x, @layout/x or a framework id @android:id/x.</summary>
        public int GetId(string reference)
        {
            var parts = reference.TrimStart('@', '+').Split('/');
            if (parts[0] == "android:id")
            {
                var field = typeof(Resource.Id).GetFields().FirstOrDefault(f => string.Equals(f.Name, parts[1], StringComparison.OrdinalIgnoreCase));
                return (int?)field?.GetRawConstantValue() ?? 0;
            }

            return GetId(parts[0], parts[1]);
        }

        public XElement LoadLayout(int id)
            => _layoutFiles.TryGetValue(id, out var file)
                ? XDocument.Load(file).Root
                : throw new Resources.NotFoundException($"No layout file for resource id 0x{id:X8}");
    }
}
