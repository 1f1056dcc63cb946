// Stand-in for the Android host: AndroidX.Fragment: fragments added to a container view of their activity, with
// their views, lifecycle and options menu items following the activity's (only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        private FragmentManager _childFragmentManager;

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        internal bool IsResumed { get; private set; }
        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(Activity);

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        [Obsolete]
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        [Obsolete]
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void PerformResume()
        {
            if (!IsResumed)
            {
                IsResumed = true;
                OnResume();
            }
        }

        internal void PerformPause()
        {
            if (IsResumed)
            {
                IsResumed = false;
                OnPause();
            }
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager _supportFragmentManager;

        public FragmentManager SupportFragmentManager => _supportFragmentManager ??= new FragmentManager(this);

        internal override void OnResumeFragments() => SupportFragmentManager.Fragments.ForEach(f => f.PerformResume());

        internal override void OnPauseFragments() => SupportFragmentManager.Fragments.ForEach(f => f.PerformPause());

#pragma warning disable CS0612
        internal override void CreateOptionsMenu(IMenu menu)
        {
            base.CreateOptionsMenu(menu);
            foreach (var fragment in SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu))
            {
                fragment.OnCreateOptionsMenu(menu, new MenuInflater());
            }
        }

        internal override bool PerformOptionsItemSelected(IMenuItem item)
            => base.PerformOptionsItemSelected(item)
               || SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu).ToList().Any(f => f.OnOptionsItemSelected(item));
#pragma warning restore CS0612
    }

    /// <summary>The fragments of an activity; a committed transaction adds or removes them at once.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        internal FragmentActivity Activity => _activity;

        public List<Fragment> Fragments { get; } = new();

        public FragmentTransaction BeginTransaction() => new(this);

        /// <summary>Creates the fragment's view into the container view, then resumes it with its activity.</summary>
        internal void Add(int containerViewId, Fragment fragment)
        {
            var container = _activity.FindViewById(containerViewId) as ViewGroup
                            ?? throw new ArgumentException($"No view found for id 0x{containerViewId:X8} for fragment {fragment.GetType().Name}");
            fragment.Activity = _activity;
            Fragments.Add(fragment);
            // Only OnCreateView, OnResume and OnPause run in this stub, and saved state is always
            // null. AndroidX also calls onAttach, onCreate, onViewCreated, onStart and the
            // matching teardown callbacks.
            fragment.View = fragment.OnCreateView(_activity.LayoutInflater, container, null);
            if (fragment.View != null)
            {
                container.AddView(fragment.View);
            }

            if (_activity.Resumed)
            {
                fragment.PerformResume();
            }

            if (fragment.HasOptionsMenu)
            {
                _activity.InvalidateOptionsMenu();
            }
        }

        internal void Remove(Fragment fragment)
        {
            if (!Fragments.Remove(fragment))
            {
                return;
            }

            fragment.PerformPause();
            (fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
            if (fragment.HasOptionsMenu)
            {
                _activity.InvalidateOptionsMenu();
            }
        }

        /// <summary>The fragments whose view stands in this container view.</summary>
        internal IEnumerable<Fragment> In(int containerViewId)
            => Fragments.Where(f => (f.View?.Parent as View)?.Id == containerViewId).ToList();
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _operations = new();

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        /// <summary>Removes the fragments of the container, then adds this one.</summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            _operations.Add(() =>
            {
                foreach (var old in _manager.In(containerViewId))
                {
                    _manager.Remove(old);
                }

                _manager.Add(containerViewId, fragment);
            });
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            _operations.Add(() => _manager.Remove(fragment));
            return this;
        }

        /// <summary>
        /// This stub runs every queued operation before returning, and always returns 0. AndroidX
        /// schedules the operations on the main thread and returns a back-stack id, or a negative
        /// number when the transaction is not added to the back stack.
        /// </summary>
        public int Commit()
        {
            _operations.ForEach(o => o());
            _operations.Clear();
            return 0;
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new(Activity);

        /// <summary>Adds the fragment to the manager and shows its dialog over the manager's activity; the fragment
        /// leaves the manager when its dialog is dismissed.</summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            Dialog = OnCreateDialog(null);
            manager.Fragments.Add(this);
            Dialog.DismissEvent += (_, _) => manager.Fragments.Remove(this);
            Dialog.Show();
        }

        public void Dismiss() => Dialog?.Dismiss();
    }
}
