/*
 * Gives the service tool one SQL-backed context that exposes a repository for each stored entity
 * type and can create or drop the whole set of tables. The connection passed in goes to
 * SqlDbContextBase. Each repository is built by the base GetRepository only when its property is
 * first read, through a Lazy field set up in the constructor. CreateDatabase and DropDatabase call
 * the base CreateTable and DropTable once per entity type, and MigrateDatabase does nothing beyond
 * calling CreateDatabase. The same set of entity types appears in the fields, the properties, the
 * constructor, CreateDatabase and DropDatabase, so a new entity type must be added in all five
 * places to be both reachable and part of the schema.
 */
namespace Melneto.Honeywell.ServiceTool.Database.Storage
{
    using System;
    using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
    using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
    using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
    using Melneto.Xamarin.Infrastructure.Database;
    using Melneto.Xamarin.Infrastructure.Database.Contracts;
    using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

    /// <summary>
    /// Implements IServiceToolDbContext over SqlDbContextBase and adds no SQL of its own: all
    /// repository and table work goes through the base class's GetRepository, CreateTable and
    /// DropTable.
    /// </summary>
    public class ServiceToolDbContext : SqlDbContextBase, IServiceToolDbContext
    {
        /// <summary>
        /// Each Lazy field is readonly and assigned once in the constructor. Because the Lazy
        /// constructor used there takes only a factory, the factory runs at most once even if
        /// several threads read the property at the same time, and all of them receive the same
        /// repository instance.
        /// </summary>
        private readonly Lazy<IRepository<DatabaseConfigurationMapping>> _databaseConfigurationMappings;

        private readonly Lazy<IRepository<DatabaseConfigurationProperties>> _databaseConfigurationProperties;

        private readonly Lazy<IRepository<ComboxFirmware>> _comboxFirmwares;

        private readonly Lazy<IRepository<BoilerType>> _boilerTypes;

        private readonly Lazy<IRepository<BoilerBrand>> _boilerBrands;

        private readonly Lazy<IRepository<EndDevice>> _endDevices;

        private readonly Lazy<IRepository<BoilerTypeEndDeviceMap>> _boilerTypeEndDeviceMaps;

        private readonly Lazy<IRepository<EndDeviceFirmware>> _endDeviceFirmwares;

        private readonly Lazy<IRepository<BoilerTypeOperationMap>> _boilerTypeOperationMaps;

        private readonly Lazy<IRepository<CountryCode>> _countryCodes;

        private readonly Lazy<IRepository<Operation>> _operation;

        private readonly Lazy<IRepository<Section>> _section;

        /// <summary>
        /// Action here is the entity from the Products namespace, not System.Action. Both
        /// namespaces are imported, so the alias in the using block is what makes the bare name
        /// resolve to the entity instead of being ambiguous.
        /// </summary>
        private readonly Lazy<IRepository<Action>> _action;

        private readonly Lazy<IRepository<SectionActionMap>> _sectionActionMaps;

        private readonly Lazy<IRepository<ComRecipe>> _recipe;

        private readonly Lazy<IRepository<DefaultParameterSet>> _defaultParameterSets;

        private readonly Lazy<IRepository<BoilerTypeParameterSetMap>> _boilerTypeParameterSetMaps;

        private readonly Lazy<IRepository<ParameterValueEnum>> _parameterValueEnums;

        private readonly Lazy<IRepository<ParameterValueEnumChoice>> _parameterValueEnumChoices;

        private readonly Lazy<IRepository<Parameter>> _parameters;

        private readonly Lazy<IRepository<DefaultParameter>> _defaultParameters;

        private readonly Lazy<IRepository<ActionParameterMap>> _actionParameterMap;

        private readonly Lazy<IRepository<LocalizedString>> _localizedString;

        private readonly Lazy<IRepository<LocalizedString2D>> _localizedStrings2D;

        private readonly Lazy<IRepository<ErrorCode>> _errorCodes;

        private readonly Lazy<IRepository<BoilerTypeErrorCodeMap>> _boilerTypeErrorCodeMaps;

        private readonly Lazy<IRepository<HomescreenButton>> _homescreenButtons;

        private readonly Lazy<IRepository<HomescreenButtonMapping>> _homescreenButtonMappings;

        private readonly Lazy<IRepository<ParameterBoilerTypeMap>> _parameterBoilerTypeMaps;

        /// <summary>
        /// This field is declared among the earlier fields but is assigned last in the constructor,
        /// and its table is created and dropped last. Declaration order has no effect on any of
        /// these.
        /// </summary>
        private readonly Lazy<IRepository<ManualOperationMapping>> _manualsOperationMapping;

        private readonly Lazy<IRepository<Password>> _passwords;

        private readonly Lazy<IRepository<Boiler>> _boilers;

        private readonly Lazy<IRepository<BoilerDetail>> _boilerDetails;

        private readonly Lazy<IRepository<Configuration>> _configuration;

        private readonly Lazy<IRepository<ServiceReport>> _serviceReports;

        private readonly Lazy<IRepository<OperationLog>> _operationLog;

        private readonly Lazy<IRepository<SectionLog>> _sectionLog;

        private readonly Lazy<IRepository<ActionLog>> _actionLog;

        private readonly Lazy<IRepository<Comment>> _comment;

        private readonly Lazy<IRepository<Photo>> _photo;

        private readonly Lazy<IRepository<ServiceReportParameter>> _serviceReportParameters;

        private readonly Lazy<IRepository<ServiceReportBoilerHistoryParameter>> _serviceReportBoilerHistoryParameters;

        private readonly Lazy<IRepository<ServiceReportSimpleError>> _serviceReportSimpleErrors;

        private readonly Lazy<IRepository<DataLoggingSelectedParameter>> _dataLoggingSelectedParameters;

        private readonly Lazy<IRepository<GraphSelectedParameter>> _graphSelectedParameters;

        private readonly Lazy<IRepository<DocumentLog>> _documentLogs;

        private readonly Lazy<IRepository<ManualFile>> _manuals;

        /// <summary>
        /// Every property below only unwraps its Lazy field. The first read calls GetRepository for
        /// that entity type, and later reads return the cached repository, so callers can read a
        /// property as often as they like without building new repositories.
        /// </summary>
        public IRepository<DatabaseConfigurationMapping> DatabaseConfigurationMappings
        {
            get { return _databaseConfigurationMappings.Value; }
        }

        public IRepository<DatabaseConfigurationProperties> DatabaseConfigurationProperties
        {
            get { return _databaseConfigurationProperties.Value; }
        }

        public IRepository<ComboxFirmware> ComboxFirmwares
        {
            get { return _comboxFirmwares.Value; }
        }

        public IRepository<BoilerType> BoilerTypes
        {
            get { return _boilerTypes.Value; }
        }

        public IRepository<BoilerBrand> BoilerBrands
        {
            get { return _boilerBrands.Value; }
        }

        public IRepository<EndDevice> EndDevices
        {
            get { return _endDevices.Value; }
        }

        public IRepository<BoilerTypeEndDeviceMap> BoilerTypeEndDeviceMaps
        {
            get { return _boilerTypeEndDeviceMaps.Value; }
        }

        public IRepository<EndDeviceFirmware> EndDeviceFirmwares
        {
            get { return _endDeviceFirmwares.Value; }
        }

        public IRepository<BoilerTypeOperationMap> BoilerTypeOperationMaps
        {
            get { return _boilerTypeOperationMaps.Value; }
        }

        public IRepository<CountryCode> CountryCodes
        {
            get { return _countryCodes.Value; }
        }

        public IRepository<Operation> Operations
        {
            get { return _operation.Value; }
        }

        public IRepository<Section> Sections
        {
            get { return _section.Value; }
        }

        public IRepository<Action> Actions
        {
            get { return _action.Value; }
        }

        public IRepository<SectionActionMap> SectionActionMaps
        {
            get { return _sectionActionMaps.Value; }
        }

        /// <summary>
        /// The field behind this property is named _recipe while the property is named ComRecipes.
        /// Both refer to the same ComRecipe repository.
        /// </summary>
        public IRepository<ComRecipe> ComRecipes
        {
            get { return _recipe.Value; }
        }

        public IRepository<DefaultParameterSet> DefaultParameterSets
        {
            get { return _defaultParameterSets.Value; }
        }

        public IRepository<BoilerTypeParameterSetMap> BoilerTypeParameterSetMaps
        {
            get { return _boilerTypeParameterSetMaps.Value; }
        }

        public IRepository<ParameterValueEnum> ParameterValueEnums
        {
            get { return _parameterValueEnums.Value; }
        }

        public IRepository<ParameterValueEnumChoice> ParameterValueEnumChoices
        {
            get { return _parameterValueEnumChoices.Value; }
        }

        public IRepository<Parameter> Parameters
        {
            get { return _parameters.Value; }
        }

        public IRepository<DefaultParameter> DefaultParameters
        {
            get { return _defaultParameters.Value; }
        }

        public IRepository<ActionParameterMap> ActionParameterMaps
        {
            get { return _actionParameterMap.Value; }
        }

        public IRepository<LocalizedString> LocalizedStrings
        {
            get { return _localizedString.Value; }
        }

        public IRepository<LocalizedString2D> LocalizedStrings2D
        {
            get { return _localizedStrings2D.Value; }
        }

        public IRepository<ErrorCode> ErrorCodes
        {
            get { return _errorCodes.Value; }
        }

        public IRepository<BoilerTypeErrorCodeMap> BoilerTypeErrorCodeMaps
        {
            get { return _boilerTypeErrorCodeMaps.Value; }
        }

        public IRepository<HomescreenButton> HomescreenButtons
        {
            get { return _homescreenButtons.Value; }
        }

        public IRepository<HomescreenButtonMapping> HomescreenButtonMappings
        {
            get { return _homescreenButtonMappings.Value; }
        }

        public IRepository<ParameterBoilerTypeMap> ParameterBoilerTypeMaps
        {
            get { return _parameterBoilerTypeMaps.Value; }
        }

        /// <summary>
        /// Reads _manualsOperationMapping, whose Lazy is the last one assigned in the constructor.
        /// Like every other property, it is usable as soon as the constructor returns.
        /// </summary>
        public IRepository<ManualOperationMapping> ManualOperationMappings
        {
           get { return _manualsOperationMapping.Value; }
        }

        public IRepository<Password> Passwords
        {
            get { return _passwords.Value; }
        }

        public IRepository<Boiler> Boilers
        {
            get { return _boilers.Value; }
        }

        public IRepository<BoilerDetail> BoilerDetails
        {
            get { return _boilerDetails.Value; }
        }

        public IRepository<Configuration> Configurations
        {
            get { return _configuration.Value; }
        }

        public IRepository<ServiceReport> ServiceReports
        {
            get { return _serviceReports.Value; }
        }

        public IRepository<OperationLog> OperationLogs
        {
            get { return _operationLog.Value; }
        }

        public IRepository<SectionLog> SectionLogs
        {
            get { return _sectionLog.Value; }
        }

        public IRepository<ActionLog> ActionLogs
        {
            get { return _actionLog.Value; }
        }

        public IRepository<Comment> Comments
        {
            get { return _comment.Value; }
        }

        public IRepository<Photo> Photos
        {
            get { return _photo.Value; }
        }

        public IRepository<ServiceReportParameter> ServiceReportParameters
        {
            get { return _serviceReportParameters.Value; }
        }

        public IRepository<ServiceReportBoilerHistoryParameter> ServiceReportBoilerHistoryParameters
        {
            get { return _serviceReportBoilerHistoryParameters.Value; }
        }

        public IRepository<ServiceReportSimpleError> ServiceReportSimpleErrors
        {
            get { return _serviceReportSimpleErrors.Value; }
        }
        
        public IRepository<DataLoggingSelectedParameter> DataLoggingSelectedParameters
        {
            get { return _dataLoggingSelectedParameters.Value; }
        }
        
        public IRepository<GraphSelectedParameter> GraphSelectedParameters
        {
            get { return _graphSelectedParameters.Value; }
        }

        public IRepository<DocumentLog> DocumentLogs
        {
            get { return _documentLogs.Value; }
        }

        public IRepository<ManualFile> Manuals
        {
            get { return _manuals.Value; }
        }

        /// <summary>
        /// Runs CreateDatabase and nothing else: there is no version check and no data conversion
        /// here. What happens to tables that already exist therefore depends entirely on the base
        /// CreateTable.
        /// </summary>
        public void MigrateDatabase()
        {
            CreateDatabase();
        }

        /// <summary>
        /// Hands the connection to the base constructor and wraps each repository factory in a
        /// Lazy. This constructor itself therefore calls neither GetRepository nor CreateTable for
        /// any entity type.
        /// </summary>
        public ServiceToolDbContext(ISqlConnection connection) : base(connection)
        {
            // GetRepository<T> is passed as a method group converted to Func<IRepository<T>> and
            // is invoked on the first read of Value. If it throws, that Lazy keeps the exception
            // and rethrows it on every later read of the same property instead of retrying.
            _databaseConfigurationMappings = new Lazy<IRepository<DatabaseConfigurationMapping>>(GetRepository<DatabaseConfigurationMapping>);
            _databaseConfigurationProperties = new Lazy<IRepository<DatabaseConfigurationProperties>>(GetRepository<DatabaseConfigurationProperties>);
            _comboxFirmwares = new Lazy<IRepository<ComboxFirmware>>(GetRepository<ComboxFirmware>);
            _boilerTypes = new Lazy<IRepository<BoilerType>>(GetRepository<BoilerType>);
            _boilerBrands = new Lazy<IRepository<BoilerBrand>>(GetRepository<BoilerBrand>);
            _endDevices = new Lazy<IRepository<EndDevice>>(GetRepository<EndDevice>);
            _boilerTypeEndDeviceMaps = new Lazy<IRepository<BoilerTypeEndDeviceMap>>(GetRepository<BoilerTypeEndDeviceMap>);
            _endDeviceFirmwares = new Lazy<IRepository<EndDeviceFirmware>>(GetRepository<EndDeviceFirmware>);
            // These assignments are not in field order (CountryCode comes before
            // BoilerTypeOperationMap here, and ManualOperationMapping comes last). The order has
            // no effect, because no factory runs during construction.
            _countryCodes = new Lazy<IRepository<CountryCode>>(GetRepository<CountryCode>);
            _boilerTypeOperationMaps = new Lazy<IRepository<BoilerTypeOperationMap>>(GetRepository<BoilerTypeOperationMap>);
            _operation = new Lazy<IRepository<Operation>>(GetRepository<Operation>);
            _section = new Lazy<IRepository<Section>>(GetRepository<Section>);
            _action = new Lazy<IRepository<Action>>(GetRepository<Action>);
            _sectionActionMaps = new Lazy<IRepository<SectionActionMap>>(GetRepository<SectionActionMap>);
            _recipe = new Lazy<IRepository<ComRecipe>>(GetRepository<ComRecipe>);
            _defaultParameterSets = new Lazy<IRepository<DefaultParameterSet>>(GetRepository<DefaultParameterSet>);
            _boilerTypeParameterSetMaps = new Lazy<IRepository<BoilerTypeParameterSetMap>>(GetRepository<BoilerTypeParameterSetMap>);
            _parameterValueEnums = new Lazy<IRepository<ParameterValueEnum>>(GetRepository<ParameterValueEnum>);
            _parameterValueEnumChoices = new Lazy<IRepository<ParameterValueEnumChoice>>(GetRepository<ParameterValueEnumChoice>);
            _parameters = new Lazy<IRepository<Parameter>>(GetRepository<Parameter>);
            _defaultParameters = new Lazy<IRepository<DefaultParameter>>(GetRepository<DefaultParameter>);
            _actionParameterMap = new Lazy<IRepository<ActionParameterMap>>(GetRepository<ActionParameterMap>);
            _localizedString = new Lazy<IRepository<LocalizedString>>(GetRepository<LocalizedString>);
            _localizedStrings2D = new Lazy<IRepository<LocalizedString2D>>(GetRepository<LocalizedString2D>);
            _errorCodes = new Lazy<IRepository<ErrorCode>>(GetRepository<ErrorCode>);
            _boilerTypeErrorCodeMaps = new Lazy<IRepository<BoilerTypeErrorCodeMap>>(GetRepository<BoilerTypeErrorCodeMap>);
            _homescreenButtons = new Lazy<IRepository<HomescreenButton>>(GetRepository<HomescreenButton>);
            _homescreenButtonMappings = new Lazy<IRepository<HomescreenButtonMapping>>(GetRepository<HomescreenButtonMapping>);
            _parameterBoilerTypeMaps = new Lazy<IRepository<ParameterBoilerTypeMap>>(GetRepository<ParameterBoilerTypeMap>);
            _passwords = new Lazy<IRepository<Password>>(GetRepository<Password>);
            _boilers = new Lazy<IRepository<Boiler>>(GetRepository<Boiler>);
            _boilerDetails = new Lazy<IRepository<BoilerDetail>>(GetRepository<BoilerDetail>);
            _configuration = new Lazy<IRepository<Configuration>>(GetRepository<Configuration>);
            _serviceReports = new Lazy<IRepository<ServiceReport>>(GetRepository<ServiceReport>);
            _operationLog = new Lazy<IRepository<OperationLog>>(GetRepository<OperationLog>);
            _sectionLog = new Lazy<IRepository<SectionLog>>(GetRepository<SectionLog>);
            _actionLog = new Lazy<IRepository<ActionLog>>(GetRepository<ActionLog>);
            _comment = new Lazy<IRepository<Comment>>(GetRepository<Comment>);
            _photo = new Lazy<IRepository<Photo>>(GetRepository<Photo>);
            _serviceReportParameters = new Lazy<IRepository<ServiceReportParameter>>(GetRepository<ServiceReportParameter>);
            _serviceReportBoilerHistoryParameters = new Lazy<IRepository<ServiceReportBoilerHistoryParameter>>(GetRepository<ServiceReportBoilerHistoryParameter>);
            _serviceReportSimpleErrors = new Lazy<IRepository<ServiceReportSimpleError>>(GetRepository<ServiceReportSimpleError>);
            _dataLoggingSelectedParameters = new Lazy<IRepository<DataLoggingSelectedParameter>>(GetRepository<DataLoggingSelectedParameter>);
            _graphSelectedParameters = new Lazy<IRepository<GraphSelectedParameter>>(GetRepository<GraphSelectedParameter>);
            _documentLogs = new Lazy<IRepository<DocumentLog>>(GetRepository<DocumentLog>);
            _manuals = new Lazy<IRepository<ManualFile>>(GetRepository<ManualFile>);
            // A Lazy field left unassigned would stay null, and reading its property would throw
            // NullReferenceException, so every new field needs a line in this constructor.
            _manualsOperationMapping = new Lazy<IRepository<ManualOperationMapping>>(GetRepository<ManualOperationMapping>);
        }

        /// <summary>
        /// Drops one table per entity type by calling the base DropTable in a fixed order. The
        /// order matches CreateDatabase except for the three parameter tables, which are dropped as
        /// ParameterValueEnumChoice, ParameterValueEnum, Parameter, the reverse of how they are
        /// created. Nothing here resets the Lazy fields, so repositories already obtained stay the
        /// same instances after the drop.
        /// </summary>
        public void DropDatabase()
        {
            DropTable<DatabaseConfigurationMapping>();
            DropTable<DatabaseConfigurationProperties>();
            DropTable<ComboxFirmware>();
            DropTable<BoilerType>();
            DropTable<BoilerBrand>();
            DropTable<EndDevice>();
            DropTable<BoilerTypeEndDeviceMap>();
            DropTable<EndDeviceFirmware>();
            DropTable<BoilerTypeOperationMap>();
            DropTable<Operation>();
            DropTable<Section>();
            DropTable<Action>();
            DropTable<SectionActionMap>();
            DropTable<ComRecipe>();
            // Choice, then enum, then parameter: each of these three tables is dropped before the
            // one it follows in CreateDatabase.
            DropTable<ParameterValueEnumChoice>();
            DropTable<ParameterValueEnum>();
            DropTable<Parameter>();
            DropTable<DefaultParameterSet>();
            DropTable<BoilerTypeParameterSetMap>();
            DropTable<DefaultParameter>();
            DropTable<ActionParameterMap>();
            DropTable<CountryCode>();
            DropTable<LocalizedString>();
            DropTable<LocalizedString2D>();
            DropTable<ErrorCode>();
            DropTable<BoilerTypeErrorCodeMap>();
            DropTable<HomescreenButton>();
            DropTable<HomescreenButtonMapping>();
            DropTable<ParameterBoilerTypeMap>();
            DropTable<Password>();
            DropTable<Boiler>();
            DropTable<BoilerDetail>();
            DropTable<Configuration>();
            DropTable<ServiceReport>();
            DropTable<OperationLog>();
            DropTable<SectionLog>();
            DropTable<ActionLog>();
            DropTable<Comment>();
            DropTable<Photo>();
            DropTable<ServiceReportParameter>();
            DropTable<ServiceReportBoilerHistoryParameter>();
            DropTable<ServiceReportSimpleError>();
            DropTable<DataLoggingSelectedParameter>();
            DropTable<GraphSelectedParameter>();
            DropTable<DocumentLog>();
            DropTable<ManualFile>();
            // ManualOperationMapping is dropped last, matching its place at the end of
            // CreateDatabase. If any DropTable call throws, the tables listed after it are not
            // dropped, because nothing here catches the exception.
            DropTable<ManualOperationMapping>();
        }

        /// <summary>
        /// Creates one table per entity type through the base CreateTable, in the order listed.
        /// Whether an existing table is kept, altered or rejected is decided by the base class, and
        /// MigrateDatabase depends on this method alone.
        /// </summary>
        public void CreateDatabase()
        {
            CreateTable<DatabaseConfigurationMapping>();
            CreateTable<DatabaseConfigurationProperties>();
            CreateTable<ComboxFirmware>();
            CreateTable<BoilerType>();
            CreateTable<BoilerBrand>();
            CreateTable<EndDevice>();
            CreateTable<BoilerTypeEndDeviceMap>();
            CreateTable<EndDeviceFirmware>();
            CreateTable<BoilerTypeOperationMap>();
            CreateTable<Operation>();
            CreateTable<Section>();
            CreateTable<Action>();
            CreateTable<SectionActionMap>();
            CreateTable<ComRecipe>();
            // Parameter is created before ParameterValueEnum and ParameterValueEnumChoice, the
            // opposite of the order DropDatabase uses for these three.
            CreateTable<Parameter>();
            CreateTable<ParameterValueEnum>();
            CreateTable<ParameterValueEnumChoice>();
            CreateTable<DefaultParameterSet>();
            CreateTable<BoilerTypeParameterSetMap>();
            CreateTable<DefaultParameter>();
            CreateTable<ActionParameterMap>();
            CreateTable<CountryCode>();
            CreateTable<LocalizedString>();
            CreateTable<LocalizedString2D>();
            CreateTable<ErrorCode>();
            CreateTable<BoilerTypeErrorCodeMap>();
            CreateTable<HomescreenButton>();
            CreateTable<HomescreenButtonMapping>();
            CreateTable<ParameterBoilerTypeMap>();
            CreateTable<Password>();
            // From Boiler down to ManualOperationMapping, tables are created in the same relative
            // order that DropDatabase drops them.
            CreateTable<Boiler>();
            CreateTable<BoilerDetail>();
            CreateTable<Configuration>();
            CreateTable<ServiceReport>();
            CreateTable<OperationLog>();
            CreateTable<SectionLog>();
            CreateTable<ActionLog>();
            CreateTable<Comment>();
            CreateTable<Photo>();
            CreateTable<ServiceReportParameter>();
            CreateTable<ServiceReportBoilerHistoryParameter>();
            CreateTable<ServiceReportSimpleError>();
            CreateTable<DataLoggingSelectedParameter>();
            CreateTable<GraphSelectedParameter>();
            CreateTable<DocumentLog>();
            CreateTable<ManualFile>();
            // As in DropDatabase, an exception from one CreateTable call stops the sequence,
            // leaving the earlier tables created and the later ones missing.
            CreateTable<ManualOperationMapping>();
        }

        /// <summary>
        /// Overrides the base Dispose with an empty body and does not call base.Dispose. Disposing
        /// this context therefore runs no cleanup through this override, and the connection given
        /// to the constructor is not closed or released here.
        /// </summary>
        public override void Dispose()
        {

        }
    }
}
