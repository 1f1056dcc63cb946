/*
 * Seeds and reads the domain database through the app's container. After unlocking with a password
 * and migrating, lookup rows go in directly, and the boiler and data-logging stores are checked by
 * reading back what they wrote.
 */
using Melneto.Honeywell.ServiceTool.Database.Storage;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using MvvmCross;
using Xunit;

namespace ServiceTool.Tests;

public class DatabaseTests
{
    [Fact]
    public void TheDomainStorageCreatesTheDatabaseAndItsStoresReadAndWrite()
    {
        AppHost.Start();
        var ioc = Mvx.IoCProvider;
        ioc.Resolve<ISecurityService>().UnlockDatabase("app password");
        var storage = ioc.Resolve<IServiceToolDomainStorage>();
        storage.MigrateDatabase();

        // Country 1, brand 2 and type 3 of brand 2 are inserted straight through a context on the
        // connection manager's connection, because the boiler saved below refers to them only by
        // id.
        var context = new ServiceToolDbContext(ioc.Resolve<LockingDbConnectionManager>().GetConnection());
        context.CountryCodes.Insert(new CountryCode { Id = 1, Name = "Czechia", Code = "+420" });
        context.BoilerBrands.Insert(new BoilerBrand { Id = 2, Name = "Brand" });
        context.BoilerTypes.Insert(new BoilerType { Id = 3, Name = "Type", BoilerBrandId = 2 });

        var boilerId = storage.Boilers.SaveBoiler(new Boiler
        {
            Name = "kitchen",
            BoilerTypeId = 3,
            BoilerDetail = new BoilerDetail { BoilerCity = "Brno", ClientAddressCountryId = 1 }
        });
        // Reading by the returned id must resolve the type and the country from those ids; the
        // list resolves the brand through type 3's BoilerBrandId.
        var boiler = storage.Boilers.GetBoiler(boilerId);
        Assert.Equal("Type", boiler.BoilerType.Name);
        Assert.Equal("+420", boiler.BoilerDetail.ClientAddressCountry.Code);
        Assert.Equal("Brand", Assert.Single(storage.Boilers.GetBoilersList(true)).BoilerBrandName);

        storage.DataLoggings.CleanAndSaveSelectedParameters(5, new[]
        {
            new DataLoggingSelectedParameter { OperationLogId = 5, ParameterId = 8 },
            new DataLoggingSelectedParameter { OperationLogId = 5, ParameterId = 9 }
        });
        // The selected ids for log 5 come back as 8 and 9, in that order.
        Assert.Equal(new[] { 8, 9 }, storage.DataLoggings.GetSelectedParameterIds(5));
    }
}
