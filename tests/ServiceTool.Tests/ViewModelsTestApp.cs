using System.Globalization;
using System.Reflection;
using Melneto.Honeywell.ServiceTool.ComboxClient;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace ServiceTool.Tests;

/// <summary>
/// Test helper: the app as 001's App starts it, on TestApp's services: the settings pointing at the Combox
/// stand-in, 015's App (SetUpIComboxClient, then its services and app start), English texts, and navigation
/// handed to this class as the view presenter, which records the screens shown.
/// </summary>
public sealed class ViewModelsTestApp : App, IMvxViewPresenter
{
    private readonly List<MvxViewModelRequest> _shown = new();

    public IMvxIoCProvider Ioc { get; private set; }

    public static ViewModelsTestApp Start(string comboxHostUrl, DatabasePasswordConfiguration savedRolePassword = null)
    {
        var app = new ViewModelsTestApp { Ioc = TestApp.Start() };
        LocalizedStrings.CurrentCultureFactory = () => new CultureInfo("en-US");
        app.Ioc.RegisterSingleton<IMvxTextProvider>(new TextProvider());
        app.Ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        var dispatcher = new MvxViewDispatcher(app);
        app.Ioc.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
        app.Ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(new MvxViewModelLoader(), dispatcher, app.Ioc));
        app.Ioc.LazyConstructAndRegisterSingleton<IComboxClient, ComboxClient>();
        app.Ioc.RegisterSingleton(DispatchProxy.Create<IUserInteractionProvider, NoUserInteraction>());
        app.Ioc.LazyConstructAndRegisterSingleton<IComboxRepiceParser, ComboxRepiceParser>();
        app.Ioc.LazyConstructAndRegisterSingleton<IComboxValueConverter, ComboxValueConverter>();
        var settings = app.Ioc.Resolve<ISettingsStorageService>();
        settings.ComboxHostUrl = comboxHostUrl;
        settings.DatabasePasswordConfiguration = savedRolePassword;
        app.Initialize();
        return app;
    }

    public override void Initialize()
    {
        SetUpIComboxClient(Mvx.IoCProvider.Resolve<ISettingsStorageService>());
        base.Initialize();
    }

    /// <summary>The request of the last screen shown, once it shows a screen of this type (10 s at most).</summary>
    public async Task<MvxViewModelRequest> WaitForScreen<TViewModel>()
    {
        for (var waited = 0; waited < 100; waited++)
        {
            lock (_shown)
            {
                if (_shown.LastOrDefault()?.ViewModelType == typeof(TViewModel))
                {
                    return _shown.Last();
                }
            }

            await Task.Delay(100);
        }

        throw new TimeoutException($"{typeof(TViewModel).Name} was not shown");
    }

    Task<bool> IMvxViewPresenter.Show(MvxViewModelRequest request)
    {
        lock (_shown)
        {
            _shown.Add(request);
        }

        return Task.FromResult(true);
    }

    Task<bool> IMvxViewPresenter.Close(IMvxViewModel viewModel) => Task.FromResult(true);

    /// <summary>The user's dialogs (001's UserInteractionProvider shows them): none is answered.</summary>
    public class NoUserInteraction : DispatchProxy
    {
        protected override object Invoke(MethodInfo targetMethod, object[] args)
            => targetMethod.ReturnType == typeof(Task) ? Task.CompletedTask
                : targetMethod.ReturnType.IsGenericType && targetMethod.ReturnType.GetGenericTypeDefinition() == typeof(Task<>)
                    ? typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(targetMethod.ReturnType.GetGenericArguments()).Invoke(null, new object[] { null })
                    : null;
    }

    private sealed class TextProvider : IMvxTextProvider
    {
        public string GetText(string namespaceKey, string typeKey, string name) => LocalizedStrings.GetString($"{typeKey}.{name}");
    }
}
