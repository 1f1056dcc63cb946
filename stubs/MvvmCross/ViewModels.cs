// Stand-in for MvvmCross's view-model layer (MvvmCross is not served): property change notification,
// view models with their Prepare/Initialize lifecycle, bundles, requests, the application class and its app start.
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            // The event is raised at once on the calling thread, whereas MvvmCross can first
            // marshal it to the main thread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
            return Task.CompletedTask;
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected Task InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            try
            {
                // The action runs at once on the calling thread, unlike MvvmCross, which
                // dispatches it to the main thread.
                action();
            }
            catch (Exception) when (maskExceptions)
            {
            }

            return Task.CompletedTask;
        }
    }

    public interface IMvxViewModel
    {
        void Prepare();
        Task Initialize();
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        /// <summary>The running or finished Initialize() that the navigation service started.</summary>
        public Task InitializeTask { get; internal set; }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize() => Task.CompletedTask;

        protected virtual void InitFromBundle(IMvxBundle parameters)
        {
        }

        internal void CallInitFromBundle(IMvxBundle parameters) => InitFromBundle(parameters);
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            PresentationValues = presentationBundle?.Data;
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
    }

    /// <summary>A request for a view model that the navigation service has already built.</summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance, IMvxBundle presentationBundle = null)
            : base(viewModelInstance.GetType(), presentationBundle)
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle parameterValues);
    }

    /// <summary>Builds a view model through the container and runs InitFromBundle, Prepare and Initialize.</summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle parameterValues)
            => Load(request.ViewModelType, parameterValues, vm => vm.Prepare());

        public static IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, Action<IMvxViewModel> prepare)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            (viewModel as MvxViewModel)?.CallInitFromBundle(parameterValues ?? new MvxBundle());
            prepare(viewModel);
            var initialize = viewModel.Initialize();
            initialize.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
            if (viewModel is MvxViewModel mvxViewModel)
            {
                mvxViewModel.InitializeTask = initialize;
            }

            return viewModel;
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected IEnumerable<Type> CreatableTypes(Assembly assembly) => assembly.CreatableTypes();

        /// <summary>Makes the view model the first screen that IMvxAppStart shows.</summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }

    /// <summary>Shows the first screen of the app; the host calls it once the app is initialized.</summary>
    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public Task StartAsync(object hint = null) => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
    }
}
