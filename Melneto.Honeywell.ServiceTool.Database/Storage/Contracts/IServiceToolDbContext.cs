/*
 * Declares the database contract for the service tool as one interface. It offers one generic
 * repository property per stored entity type, grouped under product reference data and user
 * records, plus a migration call. Through IDbContext and IDisposable, the same object exposes
 * every entity set and also holds resources that whoever owns it must release.
 */
namespace Melneto.Honeywell.ServiceTool.Database.Storage.Contracts
{
    using global::Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
    using global::Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
    using global::Melneto.Xamarin.Infrastructure.Database.Contracts;

    /// <summary>
    /// Because it extends IDisposable, whoever creates an implementation should dispose of it, for
    /// example with a using block. The repository properties are get-only, so consumers cannot swap
    /// a repository out through this interface.
    /// </summary>
    public interface IServiceToolDbContext : IDbContext, System.IDisposable
    {
        // Products
        IRepository<ComboxFirmware> ComboxFirmwares { get; }
        IRepository<BoilerType> BoilerTypes { get; }
        IRepository<BoilerBrand> BoilerBrands { get; }
        IRepository<EndDevice> EndDevices { get; }
        IRepository<BoilerTypeEndDeviceMap> BoilerTypeEndDeviceMaps { get; }
        IRepository<EndDeviceFirmware> EndDeviceFirmwares { get; }

        IRepository<BoilerTypeOperationMap> BoilerTypeOperationMaps { get; }
        IRepository<Operation> Operations { get; }
        IRepository<Section> Sections { get; }
        /// <summary>
        /// Action here is the imported domain entity, not System.Action: System is not imported in
        /// this file, so the names do not clash.
        /// </summary>
        IRepository<Action> Actions { get; }

        IRepository<ComRecipe> ComRecipes { get; }

        IRepository<ParameterValueEnum> ParameterValueEnums { get; }
        IRepository<ParameterValueEnumChoice> ParameterValueEnumChoices { get; }
        IRepository<Parameter> Parameters { get; }

        IRepository<DefaultParameterSet> DefaultParameterSets { get; }
        IRepository<BoilerTypeParameterSetMap> BoilerTypeParameterSetMaps { get; }
        IRepository<DefaultParameter> DefaultParameters { get; }
        IRepository<ActionParameterMap> ActionParameterMaps { get; }

        IRepository<CountryCode> CountryCodes { get; }
        IRepository<LocalizedString> LocalizedStrings { get; }
        IRepository<LocalizedString2D> LocalizedStrings2D { get; }

        IRepository<ErrorCode> ErrorCodes { get; }
        IRepository<BoilerTypeErrorCodeMap> BoilerTypeErrorCodeMaps { get; }

        IRepository<HomescreenButton> HomescreenButtons { get; }
        IRepository<HomescreenButtonMapping> HomescreenButtonMappings { get; }
        /// <summary>
        /// The property has the same name as its entity type, which C# allows; C# decides from
        /// context whether the bare name means the type or the property.
        /// </summary>
        IRepository<DatabaseConfigurationProperties> DatabaseConfigurationProperties { get; }
        IRepository<ParameterBoilerTypeMap> ParameterBoilerTypeMaps { get; }

        IRepository<ManualOperationMapping> ManualOperationMappings { get; }

        IRepository<Password> Passwords { get; }

        // Users
        IRepository<Boiler> Boilers { get; }
        IRepository<BoilerDetail> BoilerDetails { get; }
        IRepository<Configuration> Configurations { get; }

        IRepository<ServiceReport> ServiceReports { get; }
        IRepository<OperationLog> OperationLogs { get; }
        IRepository<SectionLog> SectionLogs { get; }
        IRepository<ActionLog> ActionLogs { get; }
        IRepository<DocumentLog> DocumentLogs { get; }
        IRepository<Comment> Comments { get; }
        IRepository<Photo> Photos { get; }

        IRepository<ServiceReportParameter> ServiceReportParameters { get; }
        IRepository<ServiceReportBoilerHistoryParameter> ServiceReportBoilerHistoryParameters { get; }
        IRepository<ServiceReportSimpleError> ServiceReportSimpleErrors { get; }

        IRepository<DataLoggingSelectedParameter> DataLoggingSelectedParameters { get; }
        IRepository<GraphSelectedParameter> GraphSelectedParameters { get; }
        /// <summary>
        /// Unlike its neighbours, the property name Manuals does not follow its entity type
        /// ManualFile, so search by type when tracing uses.
        /// </summary>
        IRepository<ManualFile> Manuals { get; }

        /// <summary>
        /// Takes no parameters and returns nothing, so callers get no result to check.
        /// </summary>
        void MigrateDatabase();
    }
}
