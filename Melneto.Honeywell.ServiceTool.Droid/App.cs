/*
 * Builds the dependency container at startup. It registers logging, SQLite, encryption, file
 * system, settings, device-client, database and reflash services with the MvvmCross IoC container,
 * mostly as lazy singletons, then sets up fonts and localization and calls the base Initialize.
 * One connection from LockingDbConnectionManager backs one ServiceToolDbContext. Every
 * ServiceToolDomainStorage and the data-initialization service share that context.
 * MvxContainerStoreResolver lets the storage take stores from the container and bind them to the
 * context. Order matters where this method resolves something immediately: whatever it resolves
 * must already be registered at that point.
 */
using Android.Runtime;
using Calligraphy;
using Droid.Services;
using Melneto.Honeywell.ServiceTool.ComboxClient;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Database.Domain;
using Melneto.Honeywell.ServiceTool.Database.Storage;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox.ReflashTasks;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using Melneto.Xamarin.Infrastructure.Domain.Contracts;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using System;
using System.Globalization;
using System.Threading.Tasks;
using ViewModels = Melneto.Honeywell.ServiceTool.ViewModels;

namespace Droid;

public class App : ViewModels.App
{
    /// <summary>
    /// Registers platform services before calling base.Initialize, so that the shared setup can
    /// resolve them.
    /// </summary>
    public override void Initialize()
    {
        // Installed first, so that exceptions thrown later in this method reach the handlers.
        SetGlobalExceptionHandlers();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILog, AndroidLog>();

        // Loads the native SQLite provider. It must run before the connection is obtained from
        // lockingDbConnectionManager below.
        SQLitePCL.Batteries_V2.Init();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEncryptionDecryptionProvider, EncryptionDecryptionProviderBouncy>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFileSystemService, FileSystemService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDatabaseFileAccess, DatabaseFileAccess>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISettingsStorageInternalService, SettingsStorageInternalService>();

        // Built eagerly because its connection is needed a few lines down. Resolving
        // IDatabaseFileAccess here constructs that singleton now. Registering this exact instance
        // makes later Resolve<LockingDbConnectionManager> calls, such as the one for
        // InitializeDataService, return the same object.
        var lockingDbConnectionManager = new LockingDbConnectionManager(Mvx.IoCProvider.Resolve<IDatabaseFileAccess>());
        Mvx.IoCProvider.RegisterSingleton<LockingDbConnectionManager>(lockingDbConnectionManager);

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<LogicAssetsLoader>(() =>
        {
            return new LogicAssetsLoader();
        });

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IComboxClient, ComboxClient>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IComboxPasswordService, ComboxPasswordService>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IComboxRepiceParser, ComboxRepiceParser>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IComboxValueConverter, ComboxValueConverter>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IKeysSessionStoreService, KeysSessionStoreService>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISecurityService, SecurityService>();

        // A single context over a single connection. The factories below capture it, so every
        // storage instance and the initialization service work on the same context.
        var serviceToolDbContext = new ServiceToolDbContext(lockingDbConnectionManager.GetConnection());
        var contextResolver = new MvxContainerStoreResolver<IServiceToolDbContext>();


        // RegisterType with a factory yields a new ServiceToolDomainStorage on each resolve, but
        // each one wraps the same captured context and resolver.
        Mvx.IoCProvider.RegisterType<IServiceToolDomainStorage>(() =>
        {
            return new ServiceToolDomainStorage(serviceToolDbContext, contextResolver);
        });

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBlobStoreService, BlobStoreService>();

        // The factory form is used because the context is not in the container. The constructor
        // arguments are resolved on first use, so services registered by the assembly scans
        // further down can be passed in.
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInitializeDataService>(() =>
        {
            return new InitializeDataService(serviceToolDbContext,
                                        Mvx.IoCProvider.Resolve<IEncryptionDecryptionProvider>(),
                                        Mvx.IoCProvider.Resolve<ICompressService>(),
                                        Mvx.IoCProvider.Resolve<IComboxClient>(),
                                        Mvx.IoCProvider.Resolve<ISettingsStorageService>(),
                                        Mvx.IoCProvider.Resolve<IFileSystemService>(),
                                        Mvx.IoCProvider.Resolve<ISecurityService>(),
                                        Mvx.IoCProvider.Resolve<ILicenseService>(),
                                        Mvx.IoCProvider.Resolve<LockingDbConnectionManager>()
                                          );
        });

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUserInteractionProvider, UserInteractionProvider>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxTextProvider, ResxTextProvider>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPictureChooserService, PictureChooserService>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPictureChooserService, PictureChooserService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDeleteDatabaseDataService, DeleteDatabaseDataService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRuntimeErrorCommunicationService, RuntimeErrorCommunicationService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRuntimePermissionsService, RuntimePermissionsService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IScopedStorageService, ScopedStorageService>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPackageInfoService, PackageInfoService>();

        // Registers every creatable type in the DomainServiceBase assembly whose name ends in
        // "Service" against its interfaces. Dynamic registration creates a new instance on each
        // resolve.
        CreatableTypes(typeof(DomainServiceBase).Assembly)
        .EndingWith("Service")
        .AsInterfaces()
        .RegisterAsDynamic();

        // The factory reads the language setting each time a culture is requested, so a changed
        // setting takes effect without re-registering. The stored value must be a name CultureInfo
        // accepts, for example "en-US".
        LocalizedStrings.CurrentCultureFactory = () => new CultureInfo(Mvx.IoCProvider.Resolve<ISettingsStorageService>().CurrentLanguage);

        // Store types are registered as dynamic, so each store that MvxContainerStoreResolver
        // resolves is a fresh object that can be given its own context.
        CreatableTypes(typeof(ServiceToolDomainStorage).Assembly)
        .EndingWith("Store")
        .AsInterfaces()
        .RegisterAsDynamic();

        // Each ReflashTask subclass is registered as its concrete type and as a singleton. The
        // ComboxReflashStore factory below therefore receives shared task instances.
        CreatableTypes(typeof(ComboxFileVerification).Assembly)
             .Inherits<ReflashTask>()
             .AsTypes()
             .RegisterAsSingleton();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ComboxReflashStore, ComboxReflashStore>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ComboxReflashService, ComboxReflashService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<EndDeviceReflashStore, EndDeviceReflashStore>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<EndDeviceReflashService, EndDeviceReflashService>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<SettingsUpdater, SettingsUpdater>();

        // Registered by type rather than as a singleton, so each resolve creates a new browser
        // service.
        Mvx.IoCProvider.RegisterType<IFileSystemBrowserService, FileSystemBrowserService>();

        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPhotoResizeService, PhotoResizeService>();

        // The factory passes the three reflash-task singletons from the scan above to
        // ComboxReflashStore explicitly.
        Mvx.IoCProvider.RegisterSingleton(new Func<ComboxReflashStore>(() =>
        {
            return new ComboxReflashStore(
                Mvx.IoCProvider.Resolve<ComboxFileVerification>(),
                Mvx.IoCProvider.Resolve<ComboxWaitForButtonPress>(),
                Mvx.IoCProvider.Resolve<ComboxOTAConfirmed>()
                );
        }));

        Mvx.IoCProvider.RegisterSingleton(new Func<ComboxReflashService>(() =>
        {
            return new ComboxReflashService(Mvx.IoCProvider.Resolve<IUserInteractionProvider>(), Mvx.IoCProvider.Resolve<ComboxReflashStore>());
        }));

        // The default font path is relative to the app assets. The fontPath attribute lets a
        // layout override the font for an individual view.
        CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                                                 .SetDefaultFontPath("fonts/Roboto-Light.ttf")
                                                 .SetFontAttrId(Resource.Attribute.fontPath)
                                                 .Build());

        // Resolved only after the "Service" scan above, from which its implementation can be
        // registered.
        var settingsStorageService = Mvx.IoCProvider.Resolve<ISettingsStorageService>();

        SetUpIComboxClient(settingsStorageService);

        var fs = Mvx.IoCProvider.Resolve<IFileSystemService>();

        // Clears the temporary download folder on every start, so downloads left by an earlier run
        // do not remain.
        fs.DeleteFolder(fs.GetSystemFolderPath(SystemFolderType.TempDownload));

        // Called last, after every platform registration exists.
        base.Initialize();
    }

    /// <summary>
    /// Each handler logs the failure and exits with code -1. An unhandled exception from any of the
    /// three sources therefore ends the process instead of leaving it running.
    /// </summary>
    private void SetGlobalExceptionHandlers()
    {
        AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
        {
            Logger.Log_Exception(args.Exception);
            Environment.Exit(-1);
        };
        AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
        {
            // This event provides an object rather than an Exception, so its ToString text is
            // logged.
            Logger.Log_Action(this, args.ExceptionObject.ToString());
            Environment.Exit(-1);
        };
        // Unobserved task exceptions surface only when the faulted task is finalized, so this exit
        // can happen well after the original failure.
        TaskScheduler.UnobservedTaskException += (sender, args) =>
        {
            Logger.Log_Exception(args.Exception);
            Environment.Exit(-1);
        };
    }
}

/// <summary>
/// Store factory handed to ServiceToolDomainStorage. It resolves the store from the container and,
/// when the store derives from StoreBase for this context type, gives it the caller's context so it
/// works on the same connection. Other stores are returned exactly as resolved.
/// </summary>
public class MvxContainerStoreResolver<TDbContext> : IStoreFactory<TDbContext> where TDbContext : class {
    public TStore CreateStore<TStore>(TDbContext dbContext) where TStore : class {
        var newStore = Mvx.IoCProvider.Resolve<TStore>();

        if (newStore is Melneto.Xamarin.Infrastructure.Domain.StoreBase<TDbContext> s) {
            s.SetDbContext(dbContext);
        }

        return newStore;
    }
}
