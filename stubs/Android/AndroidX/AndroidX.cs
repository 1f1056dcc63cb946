// Stand-in for the Android host: AndroidX.Core (with the nested scroll view), .DrawerLayout, .RecyclerView, .ViewPager and .DocumentFile
// (document files over file: URIs) (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);

        /// <summary>
        /// Every id gives opaque black in this stub, while AndroidX looks the id up in the app's
        /// color resources.
        /// </summary>
        public static int GetColor(Context context, int id) => unchecked((int)0xFF000000);

        public static ColorStateList GetColorStateList(Context context, int id) => new();

        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
            => context.PackageManager.CheckPermission(permission, context.PackageName);
    }

    /// <summary>Shares a file by its file: URI (this host has no content providers).</summary>
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// This stub ignores the authority and gives a plain file: URI, while AndroidX gives a
        /// content: URI that the FileProvider registered under that authority serves.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }
}

namespace AndroidX.Core.View
{
    public class WindowInsetsCompat : Java.Lang.Object
    {
    }

    public interface IOnApplyWindowInsetsListener
    {
        WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets);
    }

    /// <summary>This host's window has no insets to hand out.</summary>
    public static class ViewCompat
    {
        /// <summary>
        /// The listener is dropped in this stub and never called, while AndroidX calls it whenever
        /// insets reach the view.
        /// </summary>
        public static void SetOnApplyWindowInsetsListener(Android.Views.View v, IOnApplyWindowInsetsListener listener)
        {
        }

        public static WindowInsetsCompat DispatchApplyWindowInsets(Android.Views.View view, WindowInsetsCompat insets) => insets;
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context)
        {
        }

        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : Java.Lang.Object
    {
        /// <summary>The user answers at once: the activity gets the result of each permission.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
            => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => Content.ContextCompat.CheckSelfPermission(activity, p)).ToArray());
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// This stub does not keep the listener, so no drawer event ever reaches it. AndroidX calls
        /// it as the drawer slides, opens and closes.
        /// </summary>
        public void AddDrawerListener(IDrawerListener listener)
        {
        }

        public void CloseDrawer(View drawerView)
        {
        }

        public interface IDrawerListener
        {
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private LayoutManager _layoutManager;
        private readonly List<ItemDecoration> _itemDecorations = new();

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool NestedScrollingEnabled { get; set; }

        public void SetLayoutManager(LayoutManager layout) => _layoutManager = layout;

        public void AddItemDecoration(ItemDecoration decor) => _itemDecorations.Add(decor);

        /// <summary>
        /// This stub always gives null, since it has no way to set an adapter. AndroidX gives the
        /// adapter that was set.
        /// </summary>
        public virtual Adapter GetAdapter() => null;

        /// <summary>No item views are made on this host.</summary>
        public ViewHolder GetChildViewHolder(View child) => null;

        /// <summary>
        /// This stub takes the layout position as a child index and makes a new holder on each
        /// call. AndroidX gives the holder already bound to that adapter position.
        /// </summary>
        public ViewHolder FindViewHolderForLayoutPosition(int position) => position >= 0 && position < ChildCount ? new ViewHolder(GetChildAt(position)) : null;

        public int GetChildLayoutPosition(View child)
        {
            for (var i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) == child)
                {
                    return i;
                }
            }

            return -1;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
        }

        public class ViewHolder : Java.Lang.Object
        {
            public ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        public class State : Java.Lang.Object
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        /// <summary>
        /// This stub ignores the orientation and reverse flag.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
        }

        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
        }

        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual bool SupportsPredictiveItemAnimations() => true;
    }
}

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PagerAdapter Adapter { get; set; }
    }

    public class PagerAdapter : Java.Lang.Object
    {
        public void NotifyDataSetChanged()
        {
        }
    }
}

namespace AndroidX.DocumentFile.Provider
{
    /// <summary>A file or folder named by a file: URI.</summary>
    public class DocumentFile : Java.Lang.Object
    {
        private readonly string _path;

        private DocumentFile(string path)
        {
            _path = path;
        }

        public Android.Net.Uri Uri => Android.Net.Uri.FromFile(new Java.IO.File(_path));

        public static DocumentFile FromTreeUri(Context context, Android.Net.Uri treeUri) => new(treeUri.LocalPath());

        public static DocumentFile FromSingleUri(Context context, Android.Net.Uri singleUri) => new(singleUri.LocalPath());

        public DocumentFile FindFile(string displayName)
        {
            var path = System.IO.Path.Combine(_path, displayName);
            return File.Exists(path) || Directory.Exists(path) ? new DocumentFile(path) : null;
        }

        public DocumentFile CreateFile(string mimeType, string displayName)
        {
            var path = System.IO.Path.Combine(_path, displayName);
            File.Create(path).Dispose();
            return new DocumentFile(path);
        }

        public bool Delete()
        {
            if (Directory.Exists(_path))
            {
                Directory.Delete(_path, true);
                return true;
            }

            var exists = File.Exists(_path);
            File.Delete(_path);
            return exists;
        }

        public long Length() => File.Exists(_path) ? new FileInfo(_path).Length : 0;
    }
}
