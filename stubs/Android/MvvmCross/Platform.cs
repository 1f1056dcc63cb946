// Stand-in for the Android host: MvvmCross's Android layer (MvvmCross is not served): the application and setup that start
// MvvmCross and the App, activities and fragments that get their view model, the views container that maps a view
// model to the activity or fragment whose generic base names it, the presenter that opens and closes them,
// binding contexts (no binding engine: layouts are inflated as they are) and list views holding their items.
using System.Collections;
using System.Reflection;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.Fragments.EventSource;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }

    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    internal sealed class MvxAndroidGlobals : IMvxAndroidGlobals, IMvxAndroidCurrentTopActivity
    {
        public MvxAndroidGlobals(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; }
        public Activity Activity => AndroidHost.TopActivity;
    }

    public static class MvxDateTimeExtensions
    {
        public static DateTime FromMillisecondsUnixTimeToUtc(this long milliseconds) => DateTime.UnixEpoch.AddMilliseconds(milliseconds);
    }

    /// <summary>Starts another app's activity for a result; the result comes to ProcessMvxIntentResult.</summary>
    public class MvxAndroidTask
    {
        internal static event EventHandler<MvxIntentResultEventArgs> Results;

        internal static void Deliver(MvxIntentResultEventArgs result) => Results?.Invoke(null, result);

        /// <summary>Forgets the requests of an app run before.</summary>
        internal static void Reset() => Results = null;

        protected void StartActivityForResult(int requestCode, Intent intent)
        {
            Results += OnResult;
            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivityForResult(intent, requestCode);
        }

        private void OnResult(object sender, MvxIntentResultEventArgs result)
        {
            Results -= OnResult;
            ProcessMvxIntentResult(result);
        }

        protected virtual void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>Starts MvvmCross for the app: a new container, the platform services, the views container and
    /// presenter, navigation, then the App and its Initialize. RunAppStart then shows the App's first screen.</summary>
    public abstract class MvxAndroidSetup
    {
        /// <summary>The setup the application ran.</summary>
        public static MvxAndroidSetup Instance { get; private set; }

        public virtual void Initialize(Context applicationContext)
        {
            Instance = this;
            MvxAndroidTask.Reset();
            var ioc = MvxIoCProvider.Initialize();
            var globals = new MvxAndroidGlobals(applicationContext);
            ioc.RegisterSingleton<IMvxAndroidGlobals>(globals);
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(globals);

            var viewsContainer = CreateViewsContainer(applicationContext);
            viewsContainer.AddViews(GetViewAssemblies());
            ioc.RegisterSingleton<MvxAndroidViewsContainer>(viewsContainer);

            var presenter = CreateViewPresenter();
            var dispatcher = new MvxViewDispatcher(presenter);
            var loader = new MvxViewModelLoader();
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxViewModelLoader>(loader);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(loader, dispatcher, ioc));

            var app = CreateApp();
            ioc.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual MvxAndroidViewsContainer CreateViewsContainer(Context applicationContext) => new(applicationContext);

        protected virtual IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();

        /// <summary>The assemblies whose activities and fragments show view models: the setup's own.</summary>
        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        /// <summary>Shows the first screen: the app start that the App registered.</summary>
        public virtual Task RunAppStart() => Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>Runs the setup (and so the App's Initialize) when the application is created.</summary>
    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : Application
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected MvxAndroidApplication()
        {
        }

        /// <summary>
        /// The Java handle and its ownership are ignored in this stub, while the Xamarin binding
        /// class hands them to its base Application constructor.
        /// </summary>
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            new TMvxAndroidSetup().Initialize(this);
        }
    }

    /// <summary>A launcher activity: it shows the first screen through the setup's app start.</summary>
    public abstract class MvxSplashScreenActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxAndroidSetup.Instance.RunAppStart().GetAwaiter().GetResult();
        }
    }

    public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView
    {
    }

    /// <summary>An activity that shows a view model: the one its intent carries, else one loaded for its type.</summary>
    public abstract class MvxActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public IMvxViewModel ViewModel { get; set; }

        internal virtual Type ViewModelType => null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel ??= Mvx.IoCProvider.Resolve<MvxAndroidViewsContainer>().Load(Intent, null, ViewModelType);
            BindingContext.DataContext = ViewModel;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            MvxAndroidTask.Deliver(new MvxIntentResultEventArgs(requestCode, resultCode, data));
        }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        internal override Type ViewModelType => typeof(TViewModel);
    }

    /// <summary>Knows which activity or fragment shows which view model (by the view model its generic base
    /// names) and makes the intents that start activities for view model requests.</summary>
    public class MvxAndroidViewsContainer
    {
        private const string ViewModelInstanceKey = "MvxViewModelInstance";
        private readonly Context _applicationContext;
        private readonly Dictionary<Type, Type> _views = new();
        private readonly Dictionary<string, IMvxViewModel> _instances = new();

        public MvxAndroidViewsContainer(Context applicationContext)
        {
            _applicationContext = applicationContext;
        }

        internal void AddViews(IEnumerable<Assembly> assemblies)
        {
            var viewTypes = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && (typeof(Activity).IsAssignableFrom(t) || typeof(Fragment).IsAssignableFrom(t)));
            foreach (var viewType in viewTypes)
            {
                var viewModelType = ViewModelTypeOf(viewType);
                if (viewModelType is { IsInterface: false })
                {
                    _views.TryAdd(viewModelType, viewType);
                }
            }
        }

        private static Type ViewModelTypeOf(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(MvxActivity<>)
                                           || type.GetGenericTypeDefinition() == typeof(MvxFragment<>)
                                           || type.GetGenericTypeDefinition() == typeof(MvxDialogFragment<>)))
                {
                    return type.GetGenericArguments()[0];
                }
            }

            return null;
        }

        public Type GetViewType(Type viewModelType)
            => _views.TryGetValue(viewModelType, out var viewType) ? viewType : throw new KeyNotFoundException($"No view shows {viewModelType.Name}");

        /// <summary>An intent for the activity of the request, carrying the request's view model if it has one.</summary>
        public Intent GetIntentFor(MvxViewModelRequest request)
        {
            var intent = new Intent(_applicationContext, GetViewType(request.ViewModelType));
            if (request is MvxViewModelInstanceRequest instanceRequest)
            {
                var key = Guid.NewGuid().ToString("N");
                lock (_instances)
                {
                    _instances[key] = instanceRequest.ViewModelInstance;
                }

                intent.PutExtra(ViewModelInstanceKey, key);
            }

            AdjustIntentForPresentation(intent, request);
            return intent;
        }

        /// <summary>The view model for an activity started by this intent.</summary>
        public IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint)
        {
            var key = intent?.Extras?.GetString(ViewModelInstanceKey);
            lock (_instances)
            {
                if (key != null && _instances.Remove(key, out var instance))
                {
                    return instance;
                }
            }

            return CreateViewModelFromIntent(intent, savedState)
                   ?? (viewModelTypeHint == null ? null : ViewModelFromRequest(new MvxViewModelRequest(viewModelTypeHint), savedState));
        }

        protected virtual IMvxViewModel CreateViewModelFromIntent(Intent intent, IMvxBundle savedState) => null;

        protected virtual void AdjustIntentForPresentation(Intent intent, MvxViewModelRequest request)
        {
        }

        protected IMvxViewModel ViewModelFromRequest(MvxViewModelRequest request, IMvxBundle savedState)
            => Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, savedState);
    }
}

namespace MvvmCross.Platforms.Android.Views.Base
{
    public class MvxIntentResultEventArgs : EventArgs
    {
        public MvxIntentResultEventArgs(int requestCode, Result resultCode, Intent data)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Data = data;
        }

        public int RequestCode { get; }
        public Result ResultCode { get; }
        public Intent Data { get; }
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments.EventSource
{
    public class MvxEventSourceFragment : Fragment
    {
        public event EventHandler ResumeCalled;

        public override void OnResume()
        {
            base.OnResume();
            ResumeCalled?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public abstract class MvxFragment : MvxEventSourceFragment, IMvxFragmentView
    {
        public IMvxBindingContext BindingContext { get; set; }

        public IMvxViewModel ViewModel { get; set; }

        /// <summary>Sets up the binding context, so that BindingInflate can inflate the fragment's layout.</summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.EnsureBindingContextIsSet();
            return null;
        }
    }

    public abstract class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public abstract class MvxDialogFragment : DialogFragment, IMvxFragmentView
    {
        public IMvxBindingContext BindingContext { get; set; }

        public IMvxViewModel ViewModel { get; set; }
    }

    public abstract class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public static class MvxFragmentExtensions
    {
        /// <summary>Gives the fragment a binding context over its activity, holding its view model.</summary>
        public static void EnsureBindingContextIsSet(this IMvxFragmentView fragmentView)
        {
            var activity = ((Fragment)fragmentView).Activity;
            fragmentView.BindingContext ??= new MvxAndroidBindingContext(activity, activity as IMvxLayoutInflaterHolder);
            fragmentView.BindingContext.DataContext = fragmentView.ViewModel;
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    public enum MvxPopBackStack
    {
        Inclusive = 1
    }

    /// <summary>Shows the fragment in the container view of the activity that shows the host view model.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        /// <summary>
        /// Only the host view model type, the content id and the tag are kept in this stub; the
        /// back stack, animation, transition, host view, cache, pop-back-stack and add-fragment
        /// arguments are dropped, whereas MvvmCross keeps each of them as a property.
        /// </summary>
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = int.MinValue,
            bool addToBackStack = false, int enterAnimation = int.MinValue, int exitAnimation = int.MinValue,
            int popEnterAnimation = int.MinValue, int popExitAnimation = int.MinValue, int transitionStyle = int.MinValue,
            Type fragmentHostViewType = null, bool isCacheableFragment = false, string tag = null,
            string popBackStackImmediateName = "", MvxPopBackStack popBackStackImmediateFlag = MvxPopBackStack.Inclusive,
            bool addFragment = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            Tag = tag;
        }

        public Type ActivityHostViewModelType { get; }
        public int FragmentContentId { get; }
        public string Tag { get; }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>Shows a view model request by starting the activity that shows it, or by replacing the fragment in
    /// its host activity's container (the host is started first when it is not the top activity), and closes them again.</summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        protected MvxAndroidViewsContainer ViewsContainer => Mvx.IoCProvider.Resolve<MvxAndroidViewsContainer>();

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var viewType = ViewsContainer.GetViewType(request.ViewModelType);
            if (typeof(Fragment).IsAssignableFrom(viewType))
            {
                ShowFragment(viewType, request);
            }
            else
            {
                ShowActivity(request);
            }

            return Task.FromResult(true);
        }

        protected virtual void ShowActivity(MvxViewModelRequest request)
        {
            var intent = ViewsContainer.GetIntentFor(request);
            var activity = AndroidHost.TopActivity;
            if (activity != null)
            {
                activity.StartActivity(intent);
            }
            else
            {
                Application.Context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
            }
        }

        protected virtual void ShowFragment(Type fragmentType, MvxViewModelRequest request)
        {
            var attribute = fragmentType.GetCustomAttribute<MvxFragmentPresentationAttribute>(true)
                            ?? throw new InvalidOperationException($"{fragmentType.Name} has no [MvxFragmentPresentation]");
            var host = HostOnTop(attribute.ActivityHostViewModelType);
            if (host == null)
            {
                // the request waits while the host is started (its intent as the views container adjusts it); the
                // start runs through the host's resume, then the fragment goes into it
                ShowActivity(new MvxViewModelRequest(attribute.ActivityHostViewModelType) { PresentationValues = request.PresentationValues });
                host = HostOnTop(attribute.ActivityHostViewModelType)
                       ?? throw new InvalidOperationException($"No activity on top shows {attribute.ActivityHostViewModelType?.Name}");
            }

            var fragment = (Fragment)Activator.CreateInstance(fragmentType);
            ((IMvxView)fragment).ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance
                                             ?? Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            var transaction = host.SupportFragmentManager.BeginTransaction();
            OnFragmentChanging(transaction, fragment, attribute, request);
            transaction.Replace(attribute.FragmentContentId, fragment, attribute.Tag ?? fragmentType.Name);
            OnFragmentChanged(transaction, fragment, attribute, request);
            transaction.Commit(); // on Android the commit runs after the hooks, so the fragment's lifecycle comes after them
        }

        private static FragmentActivity HostOnTop(Type viewModelType)
            => AndroidHost.TopActivity is FragmentActivity top && (top as IMvxView)?.ViewModel?.GetType() == viewModelType ? top : null;

        protected virtual void OnFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        /// <summary>Finishes the activity, or removes the fragment, that shows the view model.</summary>
        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var activities = AndroidHost.Activities;
            var activity = activities.LastOrDefault(a => (a as IMvxView)?.ViewModel == viewModel);
            if (activity != null)
            {
                activity.Finish();
                return Task.FromResult(true);
            }

            foreach (var host in activities.OfType<FragmentActivity>())
            {
                var fragment = host.SupportFragmentManager.Fragments.FirstOrDefault(f => (f as IMvxView)?.ViewModel == viewModel);
                if (fragment != null)
                {
                    host.SupportFragmentManager.BeginTransaction().Remove(fragment).Commit();
                    return Task.FromResult(true);
                }
            }

            return Task.FromResult(false);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
    }

    /// <summary>A binding context that knows the context its layouts are inflated with.</summary>
    public class MvxAndroidBindingContext : MvxTaskBasedBindingContext, IMvxAndroidBindingContext
    {
        /// <summary>
        /// The layout inflater holder is ignored in this stub; the MvvmCross class keeps it for
        /// inflating with bindings.
        /// </summary>
        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder)
        {
            Context = context;
        }

        internal Context Context { get; }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout with the owner's context (into viewGroup when given, which it then returns).</summary>
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = (owner.BindingContext as MvxAndroidBindingContext)?.Context
                          ?? throw new InvalidOperationException("The owner has no Android binding context");
            // Only a plain inflation happens here, so MvxBind attributes in the layout take no
            // effect, unlike MvvmCross, whose BindingInflate binds them to the data context.
            return LayoutInflater.From(context).Inflate(resourceId, viewGroup);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAdapter
    {
        IEnumerable ItemsSource { get; set; }
    }

    /// <summary>Holds a list's items (item views are not made on this host).</summary>
    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private IEnumerable _itemsSource;

        /// <summary>
        /// Both arguments are ignored in this stub; the MvvmCross adapter keeps the context and
        /// binding context to make item views.
        /// </summary>
        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set => SetItemsSource(value);
        }

        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        /// <summary>
        /// This stub makes no item view and always returns null, where MvvmCross inflates the item
        /// template and binds it to the item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => null;

        /// <summary>
        /// The items are only stored here; the MvvmCross adapter also follows
        /// INotifyCollectionChanged on them and notifies the list that its data changed.
        /// </summary>
        protected virtual void SetItemsSource(IEnumerable items) => _itemsSource = items;
    }

    /// <summary>
    /// In this stub the list view derives from ViewGroup and only holds an adapter given to it,
    /// unlike MvvmCross, where it derives from ListView and creates its own MvxAdapter with the
    /// item template read from the layout attributes.
    /// </summary>
    public class MvxListView : ViewGroup
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IMvxAdapter Adapter { get; set; }
    }
}

namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>Holds its items, template selector and item commands (item views are not made on this host).</summary>
    public class MvxRecyclerView : global::AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// These are plain stored properties in this stub; in MvvmCross they pass through to the
        /// recycler view's adapter, which shows the items and runs the click command.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
        public IMvxTemplateSelector ItemTemplateSelector { get; set; }
        public int ItemTemplateId { get; set; }
        public ICommand ItemClick { get; set; }
    }

    public class MvxRecyclerViewHolder : global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public MvxRecyclerViewHolder(View itemView) : base(itemView)
        {
        }

        /// <summary>
        /// Setting the data context only stores it here, whereas the MvvmCross view holder passes
        /// it to its binding context so the item view's bindings update.
        /// </summary>
        public object DataContext { get; set; }
    }
}
