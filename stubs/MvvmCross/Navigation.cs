// Stand-in for MvvmCross's navigation (MvvmCross is not served): the navigation service builds the view model
// through the container, prepares and initializes it and hands the request to the view dispatcher/presenter.
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }
}

namespace MvvmCross.Views
{
    /// <summary>Shows and closes the views of view models; the host (stubs/Android) provides it.</summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    public interface IMvxViewDispatcher : IMvxMainThreadAsyncDispatcher
    {
        Task<bool> ShowViewModel(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    public class MvxViewDispatcher : IMvxViewDispatcher
    {
        private readonly IMvxViewPresenter _presenter;

        public MvxViewDispatcher(IMvxViewPresenter presenter)
        {
            _presenter = presenter;
        }

        public Task<bool> ShowViewModel(MvxViewModelRequest request) => _presenter.Show(request);

        public Task<bool> Close(IMvxViewModel viewModel) => _presenter.Close(viewModel);

        /// <summary>
        /// The action runs at once on the calling thread, and masked exceptions are dropped without
        /// a trace, unlike MvvmCross, which runs the action on the main thread and logs the
        /// exceptions it masks.
        /// </summary>
        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            try
            {
                action();
            }
            catch (Exception) when (maskExceptions)
            {
            }

            return Task.CompletedTask;
        }
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null,
            CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;

        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLoader _viewModelLoader;
        private readonly IMvxViewDispatcher _viewDispatcher;
        private readonly IMvxIoCProvider _iocProvider;

        public MvxNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider)
        {
            _viewModelLoader = viewModelLoader;
            _viewDispatcher = viewDispatcher;
            _iocProvider = iocProvider;
        }

        private IMvxViewDispatcher ViewDispatcher => _viewDispatcher ?? (_iocProvider ?? Mvx.IoCProvider).Resolve<IMvxViewDispatcher>();

        private Task _shown = Task.CompletedTask; // the show of the navigation asked for last

        /// <summary>Loads the view model (its Initialize starts) and shows it. As Android's main thread does, screens
        /// are shown in the order they were asked for: one navigated to from a loading screen's Initialize comes after it.</summary>
        private async Task<bool> Show(Func<IMvxViewModel> load, IMvxBundle presentationBundle)
        {
            var shown = new TaskCompletionSource();
            var previous = Interlocked.Exchange(ref _shown, shown.Task);
            try
            {
                var viewModel = load();
                await previous;
                return await ViewDispatcher.ShowViewModel(new MvxViewModelInstanceRequest(viewModel, presentationBundle));
            }
            finally
            {
                shown.SetResult();
            }
        }

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null,
            CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
            => Show(() => MvxViewModelLoader.Load(typeof(TViewModel), null, vm =>
            {
                vm.Prepare();
                ((IMvxViewModel<TParameter>)vm).Prepare(param);
            }), presentationBundle);

        public Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(() => (_viewModelLoader ?? new MvxViewModelLoader()).LoadViewModel(new MvxViewModelRequest(viewModelType), null), presentationBundle);

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default) => ViewDispatcher.Close(viewModel);
    }
}
