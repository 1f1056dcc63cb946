/*
 * Groups every domain data store behind one disposable object and exposes each store as a
 * read-only property, along with a database migration entry point. Callers reach boilers, reports,
 * localized strings, passwords and the other data through these properties instead of holding the
 * stores separately.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain
{
    public interface IServiceToolDomainStorage : IDisposable
    {
        IUserDataStore UserData { get; }
        IComboxFirmwaresStore ComboxFirmwares { get; }
        ICountryCodeStore CountryCodes { get; }
        IManualsFilesStore ManualsFiles { get; }
        IBoilersStore Boilers { get; }
        IServiceReportsStore ServiceReports { get; }
        IDatabaseLocalizedStringStore DatabaseLocalizedStrings { get; }
        IDatabaseLocalizedStrings2DStore DatabaseLocalizedStrings2D { get; }
        IDataLoggingStore DataLoggings { get; }
        IGraphParametersStore GraphParameters { get; }
        IHomescreenButtonsStore HomescreenButtons { get; }
        IDatabaseConfigurationPropertiesStore DatabaseConfigurationProperties { get; }
        IManualOperationMappingStore ManualOperationMapping { get; }
        IPasswordsStore Passwords { get;  }
        void MigrateDatabase();
    }
}
