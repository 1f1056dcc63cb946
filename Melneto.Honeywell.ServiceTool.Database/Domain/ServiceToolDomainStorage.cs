using System;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;
using Melneto.Xamarin.Infrastructure.Domain.Contracts;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
    /// <summary>
    /// Domain Storage for Database and binary files.
    /// </summary>
    /// <seealso cref="Melneto.Xamarin.Infrastructure.Domain.DomainStorageBase{Melneto.Honeywell.ServiceTool.Database.Storage.Contracts.IServiceToolDbContext}" />
    /// <seealso cref="Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.IServiceToolDomainStorage" />
    public class ServiceToolDomainStorage : DomainStorageBase<IServiceToolDbContext>, IServiceToolDomainStorage
    {
        /// <summary>
        /// Each store sits behind a Lazy, so it is built on the first read of its property rather
        /// than in the constructor. The factory-only Lazy constructor is thread-safe, so one
        /// storage instance builds each store at most once. If CreateStore throws, the exception is
        /// cached and rethrown on every later read of that property.
        /// </summary>
        private readonly Lazy<IUserDataStore> _userDataStore;
        /// <summary>
        /// Adding a store takes three matching edits: a field here, a property below, and a Lazy
        /// initialisation in the constructor.
        /// </summary>
        private readonly Lazy<IComboxFirmwaresStore> _comboxFirmwaresStore;
        private readonly Lazy<ICountryCodeStore> _countryCodeStore;
        private readonly Lazy<IBoilersStore> _boilersStore;
        private readonly Lazy<IManualsFilesStore> _manualsFilesStore;
        private readonly Lazy<IServiceReportsStore> _serviceReportsStore;
        private readonly Lazy<IDatabaseLocalizedStringStore> _databaseLocalizedStringsStore;
        private readonly Lazy<IDatabaseLocalizedStrings2DStore> _databaseLocalizedStrings2DStore;
        private readonly Lazy<IDataLoggingStore> _dataLoggingStore;
        private readonly Lazy<IGraphParametersStore> _graphParametersStore;
        private readonly Lazy<IHomescreenButtonsStore> _homescreenButtonsStore;
        private readonly Lazy<IDatabaseConfigurationPropertiesStore> _databaseConfigurationPropertiesStore;
        private readonly Lazy<IManualOperationMappingStore> _manualOperationMappingStore;
        private readonly Lazy<IPasswordsStore> _passwordsStore;

        /// <summary>
        /// Gets the user data.
        /// </summary>
        /// <value>The user data.</value>
        public IUserDataStore UserData { get { return _userDataStore.Value; } }
        /// <summary>
        /// Gets the combox firmwares.
        /// </summary>
        /// <value>The combox firmwares.</value>
        public IComboxFirmwaresStore ComboxFirmwares { get { return _comboxFirmwaresStore.Value; } }
        /// <summary>
        /// Gets the country codes.
        /// </summary>
        /// <value>The country codes.</value>
        public ICountryCodeStore CountryCodes { get { return _countryCodeStore.Value; } }
        /// <summary>
        /// Gets the boilers.
        /// </summary>
        /// <value>The boilers.</value>
        public IBoilersStore Boilers { get { return _boilersStore.Value; } }
        /// <summary>
        /// Gets the manuals files.
        /// </summary>
        /// <value>The manuals files.</value>
        public IManualsFilesStore ManualsFiles { get { return _manualsFilesStore.Value; } }
        /// <summary>
        /// Gets the service reports.
        /// </summary>
        /// <value>The service reports.</value>
        public IServiceReportsStore ServiceReports { get { return _serviceReportsStore.Value; } }
        /// <summary>
        /// Gets the database localized strings.
        /// </summary>
        /// <value>The database localized strings.</value>
        public IDatabaseLocalizedStringStore DatabaseLocalizedStrings { get { return _databaseLocalizedStringsStore.Value; } }
        /// <summary>
        /// Gets the database localized strings2 d.
        /// </summary>
        /// <value>The database localized strings2 d.</value>
        public IDatabaseLocalizedStrings2DStore DatabaseLocalizedStrings2D { get { return _databaseLocalizedStrings2DStore.Value; } }
        /// <summary>
        /// Gets the data loggings.
        /// </summary>
        /// <value>The data loggings.</value>
        public IDataLoggingStore DataLoggings { get { return _dataLoggingStore.Value; } }
        /// <summary>
        /// Gets the graph parameters.
        /// </summary>
        /// <value>The graph parameters.</value>
        public IGraphParametersStore GraphParameters { get { return _graphParametersStore.Value; } }
        /// <summary>
        /// Gets the homescreen buttons.
        /// </summary>
        /// <value>The homescreen buttons.</value>
        public IHomescreenButtonsStore HomescreenButtons { get { return _homescreenButtonsStore.Value; } }
        /// <summary>
        /// Gets the database configuration properties.
        /// </summary>
        /// <value>The database configuration properties.</value>
        public IDatabaseConfigurationPropertiesStore DatabaseConfigurationProperties { get { return _databaseConfigurationPropertiesStore.Value; } }
        /// <summary>
        /// Gets the manual operation mapping.
        /// </summary>
        /// <value>The manual operation mapping.</value>
        public IManualOperationMappingStore ManualOperationMapping { get { return _manualOperationMappingStore.Value; } }
        /// <summary>
        /// Gets the passwords store.
        /// </summary>
        /// <value>The passwords.</value>
        public IPasswordsStore Passwords { get { return _passwordsStore.Value; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceToolDomainStorage"/> class.
        /// </summary>
        /// <param name="dbContext">The database context.</param>
        /// <param name="storeFactory">The store factory.</param>
        public ServiceToolDomainStorage(IServiceToolDbContext dbContext, IStoreFactory<IServiceToolDbContext> storeFactory) : base(dbContext, storeFactory)
        {
            // CreateStore is passed as a method group, so no store is created here. The base
            // constructor has already run, so its state is available when a Lazy is first
            // evaluated.
            _userDataStore = new Lazy<IUserDataStore>(CreateStore<IUserDataStore>);
            _comboxFirmwaresStore = new Lazy<IComboxFirmwaresStore>(CreateStore<IComboxFirmwaresStore>);
            _countryCodeStore = new Lazy<ICountryCodeStore>(CreateStore<ICountryCodeStore>);
            _boilersStore = new Lazy<IBoilersStore>(CreateStore<IBoilersStore>);
            _manualsFilesStore = new Lazy<IManualsFilesStore>(CreateStore<IManualsFilesStore>);
            _serviceReportsStore = new Lazy<IServiceReportsStore>(CreateStore<IServiceReportsStore>);
            _databaseLocalizedStringsStore = new Lazy<IDatabaseLocalizedStringStore>(CreateStore<IDatabaseLocalizedStringStore>);
            _databaseLocalizedStrings2DStore = new Lazy<IDatabaseLocalizedStrings2DStore>(CreateStore<IDatabaseLocalizedStrings2DStore>);
            _dataLoggingStore = new Lazy<IDataLoggingStore>(CreateStore<IDataLoggingStore>);
            _graphParametersStore = new Lazy<IGraphParametersStore>(CreateStore<IGraphParametersStore>);
            _homescreenButtonsStore = new Lazy<IHomescreenButtonsStore>(CreateStore<IHomescreenButtonsStore>);
            _databaseConfigurationPropertiesStore = new Lazy<IDatabaseConfigurationPropertiesStore>(CreateStore<IDatabaseConfigurationPropertiesStore>);
            _manualOperationMappingStore = new Lazy<IManualOperationMappingStore>(CreateStore<IManualOperationMappingStore>);
            // Nothing here touches the database. Building the storage stays cheap whichever stores
            // a caller ends up using.
            _passwordsStore = new Lazy<IPasswordsStore>(CreateStore<IPasswordsStore>);
        }

        /// <summary>
        ///     Migrates the database.
        /// </summary>
        public void MigrateDatabase()
        {
            // Migration is handed to the shared context from the base class. It acts on the same
            // database that every store created above reads and writes.
            _dbContext.MigrateDatabase();
        }
    }
}
