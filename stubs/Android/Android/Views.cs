// Stand-in for the Android host: Android.Views: a view tree where FindViewById finds views by id, layouts inflated
// from the app's layout files (README-seam.md), windows and menus (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public bool Clickable { get; set; }
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// These four are always 0 here, since nothing lays views out, unlike Android, where they
        /// give the view's laid-out size and position.
        /// </summary>
        public int Width => 0;
        public int Height => 0;
        public int Top => 0;
        public int Bottom => 0;
        public int PaddingLeft { get; private set; }
        public int PaddingRight { get; private set; }
        public WindowInsets RootWindowInsets => new();

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>What a click does while nobody listens to Click (a dialog button's own action).</summary>
        internal Action DefaultClick;

        /// <summary>A tap: a disabled view ignores it.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled)
            {
                return false;
            }

            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
            else
            {
                DefaultClick?.Invoke();
            }

            return true;
        }

        /// <summary>
        /// Only the left and right padding are kept, and top and bottom are dropped, unlike
        /// Android, which stores all four sides.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingRight = right;
        }

        public virtual void SetBackgroundColor(Color color)
        {
        }

        /// <summary>
        /// The array is left untouched, unlike Android, which writes the view's screen x and y into
        /// its first two slots.
        /// </summary>
        public void GetLocationOnScreen(int[] location)
        {
        }

        public void StartAnimation(Animation animation)
        {
        }

        public void Invalidate()
        {
        }

        public void SetWillNotDraw(bool willNotDraw)
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        internal bool IsAttachedToWindow { get; private set; }

        /// <summary>The window shows the view (its activity's first resume, or added to a shown view).</summary>
        internal virtual void DispatchAttachedToWindow()
        {
            if (!IsAttachedToWindow)
            {
                IsAttachedToWindow = true;
                OnAttachedToWindow();
            }
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>The window no longer shows the view (its activity is destroyed).</summary>
        internal virtual void DispatchDetachedFromWindow()
        {
            if (IsAttachedToWindow)
            {
                IsAttachedToWindow = false;
                OnDetachedFromWindow();
            }
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>
        /// Always returns false, unlike Android, whose base implementation consumes the touch for a
        /// clickable view.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual bool DispatchDragEvent(DragEvent e) => false;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public View FindViewById(int id) => FindView(id);

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);

        internal virtual View FindView(int id) => Id == id ? this : null;

        public class LongClickEventArgs : EventArgs
        {
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new();
        private IOnHierarchyChangeListener _hierarchyChangeListener;

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent.");
            }

            _children.Add(child);
            child.Parent = this;
            _hierarchyChangeListener?.OnChildViewAdded(this, child);
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            _children.ToList().ForEach(c => c.DispatchAttachedToWindow());
        }

        internal override void DispatchDetachedFromWindow()
        {
            _children.ToList().ForEach(c => c.DispatchDetachedFromWindow());
            base.DispatchDetachedFromWindow();
        }

        /// <summary>
        /// The removed child stays marked as attached and gets no detach callback, unlike Android,
        /// which detaches a shown child when it is removed.
        /// </summary>
        public void RemoveView(View child)
        {
            if (_children.Remove(child))
            {
                child.Parent = null;
                _hierarchyChangeListener?.OnChildViewRemoved(this, child);
            }
        }

        public void SetOnHierarchyChangeListener(IOnHierarchyChangeListener listener) => _hierarchyChangeListener = listener;

        internal override View FindView(int id) => base.FindView(id) ?? _children.Select(c => c.FindView(id)).FirstOrDefault(v => v != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            /// <summary>
            /// The width argument is dropped and only Height is kept, unlike Android, which stores
            /// both.
            /// </summary>
            public LayoutParams(int width, int height)
            {
                Height = height;
            }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int BottomMargin { get; private set; }

            /// <summary>
            /// Only the bottom margin is kept, unlike Android, which stores all four margins.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) => BottomMargin = bottom;
        }

        public interface IOnHierarchyChangeListener
        {
            void OnChildViewAdded(View parent, View child);
            void OnChildViewRemoved(View parent, View child);
        }
    }

    /// <summary>Builds views from the app's layout files: the element name is the view's class, android:id its id.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<string, Type> ViewTypes = new(StringComparer.OrdinalIgnoreCase);
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new(context);

        public View Inflate(int resource, ViewGroup root)
        {
            var layout = _context.Resources.Table.LoadLayout(resource);
            // A merge layout with a null root fails here with a NullReferenceException, where
            // Android throws an InflateException.
            if (layout.Name.LocalName == "merge")
            {
                foreach (var child in layout.Elements())
                {
                    root.AddView(Create(child));
                }

                return root;
            }

            var view = Create(layout);
            if (root == null)
            {
                return view;
            }

            root.AddView(view);
            return root;
        }

        private View Create(XElement element)
        {
            var resources = _context.Resources.Table;
            if (element.Name.LocalName == "include")
            {
                var included = Create(resources.LoadLayout(resources.GetId((string)element.Attribute("layout"))));
                var includedId = (string)element.Attribute(AndroidNs + "id");
                if (includedId != null)
                {
                    included.Id = resources.GetId(includedId);
                }

                return included;
            }

            var type = ViewType(element.Name.LocalName);
            var attrs = new XmlAttributeSet(element);
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(withAttrs != null
                ? withAttrs.Invoke(new object[] { _context, attrs })
                : type.GetConstructor(new[] { typeof(Context) })?.Invoke(new object[] { _context })
                  ?? throw new InvalidOperationException($"{type} has no constructor (Context[, IAttributeSet])"));

            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = resources.GetId(id);
            }

            view.LayoutParameters ??= new ViewGroup.MarginLayoutParams(
                Dimension((string)element.Attribute(AndroidNs + "layout_width")),
                Dimension((string)element.Attribute(AndroidNs + "layout_height")));

            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Create(child));
                }
            }

            return view;
        }

        /// <summary>
        /// The leading digits are taken as a raw number, so "16dp" gives 16 with no unit
        /// conversion, unlike Android, which converts dp and sp to pixels.
        /// </summary>
        private static int Dimension(string value) => value switch
        {
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            _ => int.TryParse(new string(value.TakeWhile(char.IsDigit).ToArray()), out var size) ? size : ViewGroup.LayoutParams.WrapContent
        };

        /// <summary>A plain name is an Android widget or view; a dotted one is the class's full name in any case
        /// (com.google.android.material.x = Google.Android.Material.x).</summary>
        private static Type ViewType(string name)
        {
            lock (ViewTypes)
            {
                if (ViewTypes.TryGetValue(name, out var known))
                {
                    return known;
                }

                var candidates = name.Contains('.')
                    ? new[] { name.StartsWith("com.google.android.material.", StringComparison.Ordinal) ? "Google.Android.Material." + name.Substring(28) : name }
                    : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.IsDynamic ? Array.Empty<Type>() : a.GetExportedTypes())
                    .FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && candidates.Contains(t.FullName, StringComparer.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException($"No view class for layout element <{name}>");
                return ViewTypes[name] = type;
            }
        }

        private sealed class XmlAttributeSet : IAttributeSet
        {
            private readonly XElement _element;

            public XmlAttributeSet(XElement element)
            {
                _element = element;
            }

            public string GetAttributeValue(string namespaceUri, string name)
                => (string)_element.Attribute(XName.Get(name, namespaceUri ?? string.Empty));
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
    }

    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2
    }

    public enum MenuPerformFlags
    {
        None = 0
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        void SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetIcon(int iconRes);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        int Size();
        void Clear();

        /// <summary>Selects the item with this id, as a tap on it does.</summary>
        bool PerformIdentifierAction(int id, MenuPerformFlags flags);
    }

    internal sealed class MenuItem : IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }
        public string Title { get; }

        /// <summary>
        /// The action mode is ignored, unlike Android, which uses it to place the item in the app
        /// bar.
        /// </summary>
        public void SetShowAsAction(ShowAsAction actionEnum)
        {
        }

        /// <summary>
        /// The icon is ignored here, unlike Android, which shows it on the item.
        /// </summary>
        public IMenuItem SetIcon(int iconRes) => this;
    }

    /// <summary>A list of items; selecting one hands it to the owner (activity or popup).</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<IMenuItem> _items = new();
        private readonly Func<IMenuItem, bool> _onSelected;

        public Menu(Func<IMenuItem, bool> onSelected)
        {
            _onSelected = onSelected;
        }

        /// <summary>
        /// The group id and order are ignored, so items keep the order of their Add calls, unlike
        /// Android, which sorts them by order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            _items.Add(item);
            return item;
        }

        public IMenuItem GetItem(int index) => _items[index];

        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

        public int Size() => _items.Count;

        public void Clear() => _items.Clear();

        public bool PerformIdentifierAction(int id, MenuPerformFlags flags)
        {
            var item = FindItem(id);
            return item != null && _onSelected(item);
        }
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysVisible = 0x5,
        AdjustResize = 0x10,
        AdjustPan = 0x20
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80
    }

    /// <summary>An activity's window: a decor view whose content frame (Android.Resource.Id.Content) holds the layout.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            var decor = new FrameLayout(context);
            ContentParent = new FrameLayout(context) { Id = Resource.Id.Content };
            decor.AddView(ContentParent);
            DecorView = decor;
        }

        internal ViewGroup ContentParent { get; }
        public View DecorView { get; }

        /// <summary>
        /// This call does nothing here, unlike Android, which changes how the window reacts to the
        /// soft keyboard.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode)
        {
        }

        /// <summary>
        /// The flags are not stored here, unlike Android, which applies them to the window;
        /// KeepScreenOn, for example, has no effect.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }
    }

    public class WindowInsets : Java.Lang.Object
    {
        /// <summary>This host's screen has no cutout.</summary>
        public DisplayCutout DisplayCutout => null;
    }

    public sealed class DisplayCutout : Java.Lang.Object
    {
        public Rect BoundingRectTop { get; } = new();
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// The point is left unchanged, unlike Android, which fills it with the display's size.
        /// </summary>
        public void GetSize(Android.Graphics.Point outSize)
        {
        }
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 0x1,
        Left = 0x3,
        Center = 0x11,
        Start = 0x800003,
        End = 0x800005
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; }

        /// <summary>
        /// Both coordinates are always 0 here, unlike Android, which reports where the touch
        /// happened.
        /// </summary>
        public float GetX() => 0;

        public float GetY() => 0;
    }

    public class DragEvent : Java.Lang.Object
    {
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
    }
}

namespace Android.Views.Animations
{
    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1
    }

    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
    }

    public class RotateAnimation : Animation
    {
        /// <summary>
        /// All arguments are ignored, and StartAnimation does nothing, so no rotation ever runs on
        /// this host.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
        }
    }
}
