// Stand-in for the Android host: AndroidX.AppCompat: the AppCompat activity and action bar, the AppCompat alert
// dialog whose buttons a test can press (GetButton(...).PerformClick()) and widgets (only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        /// <summary>Null until a toolbar is set as the action bar.</summary>
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar(this);
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Activity _activity;

        internal ActionBar(Activity activity)
        {
            _activity = activity;
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }

        /// <summary>
        /// This stub ignores the indicator, and the next method ignores the flag, so no home button
        /// appears, unlike AppCompat.
        /// </summary>
        public void SetHomeAsUpIndicator(int resId)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public bool InvalidateOptionsMenu()
        {
            _activity.InvalidateOptionsMenu();
            return true;
        }
    }

    /// <summary>Takes the home button for its drawer (the drawer's state is not drawn on this host).</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, global::AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        private readonly global::AndroidX.DrawerLayout.Widget.DrawerLayout _drawerLayout;

        public ActionBarDrawerToggle(Activity activity, global::AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawerLayout = drawerLayout;
        }

        /// <summary>
        /// On the home item this stub only answers true and leaves the drawer as it is. AppCompat
        /// also opens or closes the drawer.
        /// </summary>
        public bool OnOptionsItemSelected(IMenuItem item) => _drawerLayout != null && item?.ItemId == Android.Resource.Id.Home;

        public void SyncState()
        {
        }
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, Button> _buttons = new();

        private AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public View View { get; private set; }

        /// <summary>A button (DialogButtonType as int); a tap runs its listener and dismisses the dialog,
        /// unless a Click handler took the button over.</summary>
        public Button GetButton(int whichButton) => _buttons.GetValueOrDefault(whichButton);

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly SortedDictionary<int, (string Text, Action<AlertDialog, int> OnClick)> _buttons = new();
            private View _view;
            private bool _cancelable = true;
            private string _message;
            private string _title;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetView(View view)
            {
                _view = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            private Builder SetButton(DialogButtonType which, string text, Action<AlertDialog, int> onClick)
            {
                _buttons[(int)which] = (text, onClick);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
                => SetButton(DialogButtonType.Positive, text, (d, w) => handler?.Invoke(d, new DialogClickEventArgs(w)));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
                => SetButton(DialogButtonType.Negative, text, (d, w) => handler?.Invoke(d, new DialogClickEventArgs(w)));

            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener)
                => SetButton(DialogButtonType.Positive, text, (d, w) => listener?.OnClick(d, w));

            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener)
                => SetButton(DialogButtonType.Negative, text, (d, w) => listener?.OnClick(d, w));

            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener)
                => SetButton(DialogButtonType.Neutral, text, (d, w) => listener?.OnClick(d, w));

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context) { Title = _title, Message = _message, View = _view, Cancelable = _cancelable };
                foreach (var (which, (text, onClick)) in _buttons)
                {
                    var button = new Button(_context) { Text = text };
                    button.DefaultClick = () =>
                    {
                        onClick(dialog, which);
                        dialog.Dismiss();
                    };
                    dialog._buttons[which] = button;
                }

                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// This stub ignores the icon, unlike AppCompat, which shows it as the navigation button.
        /// </summary>
        public void SetNavigationIcon(int resId)
        {
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The style attribute is dropped, so these three-argument constructors build the same
        /// widget as the two-argument ones.
        /// </summary>
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
        {
        }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context)
        {
        }

        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected AppCompatCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
        {
        }
    }

    /// <summary>Shown menus stand in AndroidHost.Windows; Menu.PerformIdentifierAction taps an item.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor)
        {
            Menu = new Menu(item =>
            {
                MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
                Dismiss();
                return true;
            });
        }

        public IMenu Menu { get; }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show() => AndroidHost.AddWindow(this);

        public void Dismiss() => AndroidHost.RemoveWindow(this);

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }
}

namespace AndroidX.AppCompat.Content.Res
{
    public static class AppCompatResources
    {
    }
}
