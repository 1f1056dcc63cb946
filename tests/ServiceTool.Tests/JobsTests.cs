using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>The user's jobs from the program's start on the Combox stand-in, tapping through the screens shown.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class JobsTests
{
    [Fact]
    public async Task TheFirstStartFillsTheDatabaseWithTheComboxPasswordAndReachesHome()
    {
        using var combox = new ComboxDeviceFixture();

        await AppHost.FirstStart(combox);

        Assert.IsType<HomeViewModel>(await AppHost.ShownInMain());
        // The boiler types the first start stored, by name and in this order.
        Assert.Equal(new[] { "Test boiler", "Test boiler 2", "Other boiler" }, Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().Boilers.GetTypes().Select(t => t.Name));
        Assert.True(Mvx.IoCProvider.Resolve<ISettingsStorageService>().DatabaseInitialized);
        Assert.Equal(1, combox.Device.DatabasePasswordRequests);
        // The license file the app uploaded is a single zero byte.
        Assert.Equal(new byte[] { 0 }, combox.Device.Files["license_file"]);
    }

    [Fact]
    public async Task TheFirstStartWithARolePasswordWhoseConfigurationTheDataDoesNotMapGetsTheDefaultConfigurationsBoilerTypes()
    {
        using var combox = new ComboxDeviceFixture(rolePassword: "installer"); // its role selects configuration 1

        await AppHost.FirstStart(combox, "installer");

        Assert.IsType<HomeViewModel>(await AppHost.ShownInMain());
        // Three boiler types, the same number as in the start without a role.
        Assert.Equal(3, Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().Boilers.GetTypes().Count());
    }

    [Fact]
    public async Task TheLoginWithThePasswordOfTheFirstStartReachesHomeAndWithAWrongOneStays()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);

        // A restart shows the EULA again before the login screen.
        AppHost.Restart();
        await (await AppHost.WaitForScreen<EulaViewModel>()).AgreeTermsCommand.ExecuteAsync();
        var login = await AppHost.WaitForScreen<LoginViewModel>();
        await login.InitializeTask;
        login.Password = "wrong";
        await login.LoginCommand.ExecuteAsync();
        // A wrong password sets the error flag, and the same login view model stays on screen.
        Assert.True(login.IsError);
        Assert.Same(login, await AppHost.WaitForScreen<LoginViewModel>());

        login.Password = AppHost.AppPassword;
        await login.LoginCommand.ExecuteAsync();
        Assert.IsType<HomeViewModel>(await AppHost.ShownInMain());
    }
}
