using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Database.Domain;
using Melneto.Honeywell.ServiceTool.Database.Storage;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Xamarin.Infrastructure.Domain;
using Melneto.Xamarin.Infrastructure.Domain.Contracts;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using MvvmCross;
using MvvmCross.IoC;
using Xunit;

// Mvx.IoCProvider is one for the whole process: tests that start the app's services run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServiceTool.Tests;

/// <summary>
/// The app's services registered as 001's App.Initialize registers them, over a temporary app folder and database
/// folder, until 001 is in the build. The test registers the IComboxClient that InitializeDataService needs.
/// </summary>
public static class TestApp
{
    public static IMvxIoCProvider Start()
    {
        var ioc = MvxIoCProvider.Initialize();
        ioc.RegisterSingleton<ILog>(new TestLog());
        ioc.LazyConstructAndRegisterSingleton<IEncryptionDecryptionProvider, EncryptionDecryptionProviderBouncy>();
        ioc.LazyConstructAndRegisterSingleton<IFileSystemService, TestFileSystemService>();
        ioc.LazyConstructAndRegisterSingleton<ISettingsStorageInternalService, MemorySettings>();
        var dbConnectionManager = new LockingDbConnectionManager(new TempDatabaseFileAccess());
        ioc.RegisterSingleton(dbConnectionManager);
        ioc.LazyConstructAndRegisterSingleton<ISecurityService, SecurityService>();
        var serviceToolDbContext = new ServiceToolDbContext(dbConnectionManager.GetConnection());
        ioc.RegisterSingleton(serviceToolDbContext);
        ioc.RegisterType<IServiceToolDomainStorage>(() => new ServiceToolDomainStorage(serviceToolDbContext, new StoreFactory()));
        ioc.LazyConstructAndRegisterSingleton<IBlobStoreService, BlobStoreService>();
        ioc.LazyConstructAndRegisterSingleton<IInitializeDataService>(() => new InitializeDataService(serviceToolDbContext,
            ioc.Resolve<IEncryptionDecryptionProvider>(), ioc.Resolve<ICompressService>(), ioc.Resolve<IComboxClient>(),
            ioc.Resolve<ISettingsStorageService>(), ioc.Resolve<IFileSystemService>(), ioc.Resolve<ISecurityService>(),
            ioc.Resolve<ILicenseService>(), dbConnectionManager));
        typeof(DomainServiceBase).Assembly.CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsDynamic();
        typeof(ServiceToolDomainStorage).Assembly.CreatableTypes().EndingWith("Store").AsInterfaces().RegisterAsDynamic();
        return ioc;
    }

    private sealed class TestLog : ILog
    {
        public void Log(string message) => System.Diagnostics.Debug.WriteLine(message);
    }

    /// <summary>The app's settings, kept in memory.</summary>
    private sealed class MemorySettings : ISettingsStorageInternalService
    {
        private readonly Dictionary<string, object> _values = new();

        public T GetValue<T>(string key, T defaultValue = default, bool roaming = false) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;

        public bool AddOrUpdateValue<T>(string key, T value = default, bool roaming = false)
        {
            _values[key] = value;
            return true;
        }

        public bool DeleteValue(string key, bool roaming = false) => _values.Remove(key);

        public bool Contains(string key, bool roaming = false) => _values.ContainsKey(key);

        public bool ClearAllValues(bool roaming = false)
        {
            _values.Clear();
            return true;
        }
    }

    /// <summary>Hands a store its database context, as 001's MvxContainerStoreResolver does.</summary>
    private sealed class StoreFactory : IStoreFactory<IServiceToolDbContext>
    {
        public TStore CreateStore<TStore>(IServiceToolDbContext dbContext) where TStore : class
        {
            var store = Mvx.IoCProvider.Resolve<TStore>();
            (store as StoreBase<IServiceToolDbContext>)?.SetDbContext(dbContext);
            return store;
        }
    }
}
