// Stand-in for the Android host: Android.App: the application, activities with their lifecycle (driven by
// AndroidHost), dialogs that stand in AndroidHost.Windows while shown (only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : ContextWrapper
    {
        public static Context Context => AndroidHost.Application;

        /// <summary>The main thread's context; on this host a post runs at once on the caller's thread.</summary>
        public static SynchronizationContext SynchronizationContext { get; } = new InlineSynchronizationContext();

        public virtual void OnCreate()
        {
        }

        private sealed class InlineSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }
    }

    public class Activity : ContextWrapper
    {
        private Window _window;
        private bool _attachedToWindow;

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public Window Window => _window ??= new Window(this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public IWindowManager WindowManager { get; } = new HostWindowManager();
        public virtual ScreenOrientation RequestedOrientation { get; set; }
        internal bool Resumed { get; private set; }

        /// <summary>The options menu (null before the first resume).</summary>
        internal IMenu OptionsMenu { get; private set; }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public void SetContentView(int layoutResID) => LayoutInflater.Inflate(layoutResID, Window.ContentParent);

        /// <summary>
        /// SetTheme does nothing in this stub, unlike Android, where it sets the activity's theme.
        /// </summary>
        public void SetTheme(int resid)
        {
        }

        public override void StartActivity(Intent intent) => AndroidHost.StartActivity(intent);

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivityForResult(this, intent, requestCode);

        public void Finish() => AndroidHost.Finish(this);

        public void InvalidateOptionsMenu()
        {
            if (OptionsMenu != null)
            {
                CreateOptionsMenu();
            }
        }

        [Obsolete]
        public virtual void OnBackPressed() => Finish();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnAttachedToWindow()
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        internal void PerformCreate()
        {
            // The saved state is always null in this stub, unlike Android, which passes the saved
            // bundle when it recreates an activity.
            OnCreate(null);
            OnPostCreate(null);
        }

        internal void PerformResume()
        {
            if (Resumed)
            {
                return;
            }

            Resumed = true;
            OnResume();
            OnResumeFragments();
            if (!_attachedToWindow)
            {
                _attachedToWindow = true;
                OnAttachedToWindow();
                Window.DecorView.DispatchAttachedToWindow();
            }

            // The menu is rebuilt on every resume in this stub, whereas Android creates it once
            // and again only after InvalidateOptionsMenu.
            CreateOptionsMenu();
        }

        internal void PerformPause()
        {
            if (!Resumed)
            {
                return;
            }

            Resumed = false;
            OnPauseFragments();
            OnPause();
        }

        internal void PerformDestroy()
        {
            PerformPause();
            Window.DecorView.DispatchDetachedFromWindow();
            OnDestroy();
        }

        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal virtual void OnResumeFragments()
        {
        }

        internal virtual void OnPauseFragments()
        {
        }

        /// <summary>The activity's items, then those its fragments add.</summary>
        internal virtual void CreateOptionsMenu(IMenu menu) => OnCreateOptionsMenu(menu);

        /// <summary>The activity answers first, then its fragments.</summary>
        internal virtual bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);

        private void CreateOptionsMenu()
        {
            var menu = new Menu(PerformOptionsItemSelected);
            CreateOptionsMenu(menu);
            OnPrepareOptionsMenu(menu);
            OptionsMenu = menu;
        }

        private sealed class HostWindowManager : IWindowManager
        {
            public Display DefaultDisplay { get; } = new();
        }
    }

    /// <summary>Shown dialogs stand in AndroidHost.Windows until dismissed.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        internal bool Cancelable { get; set; } = true;

        public event EventHandler ShowEvent;
        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;

        public void Show()
        {
            if (IsShowing)
            {
                return;
            }

            IsShowing = true;
            AndroidHost.AddWindow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }

            IsShowing = false;
            AndroidHost.RemoveWindow(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>What the back key does to a cancelable dialog.</summary>
        public void Cancel()
        {
            if (!IsShowing)
            {
                return;
            }

            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context)
        {
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// SetProgressStyle, SetCanceledOnTouchOutside and SetMessage ignore their arguments in
        /// this stub, unlike Android, where they set the progress style, whether a touch outside
        /// cancels, and the shown text.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }

        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public void SetMessage(string message)
        {
        }
    }
}
