using Android.App;
using AndroidX.Fragment.App;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.Views;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>The user's jobs from the program's start on the Combox stand-in, tapping through the screens shown.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class JobsTests
{
    private const string AppPassword = "app password";

    [Fact]
    public async Task TheFirstStartFillsTheDatabaseWithTheComboxPasswordAndReachesHome()
    {
        using var combox = new ComboxDeviceFixture();

        await FirstStart(combox);

        Assert.IsType<HomeViewModel>(await ShownInMain());
        Assert.Equal(new[] { "Test boiler", "Test boiler 2", "Other boiler" }, Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().Boilers.GetTypes().Select(t => t.Name));
        Assert.True(Mvx.IoCProvider.Resolve<ISettingsStorageService>().DatabaseInitialized);
        Assert.Equal(1, combox.Device.DatabasePasswordRequests);
        Assert.Equal(new byte[] { 0 }, combox.Device.Files["license_file"]);
    }

    [Fact]
    public async Task TheLoginWithThePasswordOfTheFirstStartReachesHomeAndWithAWrongOneStays()
    {
        using var combox = new ComboxDeviceFixture();
        await FirstStart(combox);

        AppHost.Restart();
        await (await AppHost.WaitForScreen<EulaViewModel>()).AgreeTermsCommand.ExecuteAsync();
        var login = await AppHost.WaitForScreen<LoginViewModel>();
        await login.InitializeTask;
        login.Password = "wrong";
        await login.LoginCommand.ExecuteAsync();
        Assert.True(login.IsError);
        Assert.Same(login, await AppHost.WaitForScreen<LoginViewModel>());

        login.Password = AppPassword;
        await login.LoginCommand.ExecuteAsync();
        Assert.IsType<HomeViewModel>(await ShownInMain());
    }

    /// <summary>The first start as the user taps through it, behind the licence check (InitialDataArchive), the
    /// Combox's database configuration skipped.</summary>
    private static async Task FirstStart(ComboxDeviceFixture combox)
    {
        AppHost.Start(combox.Device.HostUrl);
        await InitialDataArchive.Write(Mvx.IoCProvider.Resolve<IFileSystemService>(), ComboxDeviceFixture.DatabasePassword);
        await (await AppHost.WaitForScreen<EulaViewModel>()).AgreeTermsCommand.ExecuteAsync();
        await (await AppHost.WaitForScreen<ConnectToComboxViewModel>()).InitializeTask;
        var password = await AppHost.WaitForScreen<SetPasswordViewModel>();
        password.Password = password.RepeatPassword = AppPassword;
        await password.ContinueCommand.ExecuteAsync();
        await (await AppHost.WaitForScreen<DatabasePasswordViewModel>()).SkipCommand.ExecuteAsync();
        await (await AppHost.WaitForScreen<InitialSetupViewModel>()).InitializeTask;
    }

    /// <summary>The view model of the fragment that the main screen shows.</summary>
    private static async Task<object> ShownInMain()
    {
        await AppHost.WaitForScreen<MainViewModel>();
        return ((IMvxView)Assert.Single(((FragmentActivity)AndroidHost.TopActivity).SupportFragmentManager.Fragments)).ViewModel;
    }
}
