/*
 * Runs the settings screen's jobs from a first start on a ComboxDeviceFixture and checks their
 * effects on screens, stored data and files. A separate test compares the localized resource
 * files. OpenSettings reaches Settings through the main menu's fourth item, ExportUserData drives
 * the export's file picker and confirmation, and Login gets past the licence screen and login to
 * Home. File pickers are answered by AppHost.Answer with a path, and the command that raised each
 * picker is awaited only after the taps that follow.
 */
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>The settings job from the program's start: language, user data, database import, sign out, local data deleted.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class SettingsJobsTests
{
    [Fact]
    public async Task ItalianPickedShowsTheAppsAndTheDatabasesItalianTextsAlsoAfterARestart()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);

        await (await OpenSettings()).PickLanguageCommand.ExecuteAsync();
        var languages = await AppHost.WaitForScreen<LanguageListViewModel>();
        await languages.SelectCommand.ExecuteAsync(languages.ItemsSource.Single(l => l.SelectedCulture.Name == "it-IT"));
        var main = await AppHost.WaitForScreen<MainViewModel>();
        // MenuItems[3] is the settings entry, and its Italian title shows the switch took effect
        // at once.
        Assert.Equal("Impostazioni", main.MenuItems[3].Title);

        // After the restart the licence screen comes up in Italian, so the chosen language was
        // stored.
        AppHost.Restart();
        Assert.Equal("Contratto di licenza", (await AppHost.WaitForScreen<EulaViewModel>()).Title);
        var home = await Login();
        // The Home button titles are expected in Italian too, as the test name states for the
        // database's texts.
        Assert.Equal(new[] { "Messa in servizio", "Manutenzione", "Operazioni" }, home.HomescreenButtons.Select(b => b.Title));
    }

    [Fact]
    public async Task UserDataExportedThenImportedDropsTheBoilerAddedSinceAndLeadsToTheLogin()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        var file = Path.Combine(Directory.CreateTempSubdirectory("servicetool-userdata").FullName, "userData.zip");

        // The export runs before any boiler exists, so the later import brings back a state
        // without boilers.
        await ExportUserData(file);
        var main = await AppHost.WaitForScreen<MainViewModel>();
        await main.MenuItemClickCommand.ExecuteAsync(main.MenuItems[0]);
        await AppHost.NewBoiler(2);
        await AppHost.WaitForScreen<ServiceReportViewModel>();
        Assert.Single(Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().UserData.GetAllBoilers());
        AndroidHost.PressBack();

        var import = (await OpenSettings()).ImportUserDataCommand.ExecuteAsync();
        await AppHost.Answer(Intent.ActionOpenDocument, file);
        await AppHost.Tap("Confirm");
        await import;
        await Login();
        // The import ends on the login and replaces the user data, so the boiler added after the
        // export is gone.
        Assert.Empty(Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().UserData.GetAllBoilers());
    }

    [Fact]
    public async Task SignOutLeadsToTheLoginAndDeletingTheLocalDataToTheEulaAndANewFirstStart()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);

        await (await OpenSettings()).SignOutCommand.ExecuteAsync();
        await Login();

        var delete = (await OpenSettings()).DeleteLocalDataCommand.ExecuteAsync();
        await AppHost.Tap("OK");
        await delete;
        // Deleting the local data also removes the init_data_archive folder under the root folder.
        Assert.False(Directory.Exists(Mvx.IoCProvider.Resolve<IFileSystemService>().GetPath(SystemFolderType.Root, "init_data_archive")));
        await AppHost.FirstStartFromEula();
        Assert.IsType<HomeViewModel>(await AppHost.ShownInMain());
        // There were two first starts, so the device was asked twice for the database password.
        Assert.Equal(2, combox.Device.DatabasePasswordRequests);
    }

    [Fact]
    public async Task ADatabasePickedIsCopiedIntoTheAppsFilesAndItsImportStopsAtTheMakersKeyWhichDoesNotShip()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        var picked = Path.GetTempFileName();
        File.WriteAllBytes(picked, new byte[] { 1, 2, 3 });

        var import = (await OpenSettings()).ImportDatabaseCommand.ExecuteAsync();
        await AppHost.Answer(Intent.ActionOpenDocument, picked);
        await AppHost.Tap("Confirm");
        // The import fails with ArgumentNullException, but only after the picked file was copied
        // and the database marked initialized, as the asserts below show.
        await Assert.ThrowsAsync<ArgumentNullException>(() => import);
        var copy = Mvx.IoCProvider.Resolve<IFileSystemService>().GetPath(SystemFolderType.ApplicationData, FileSystemNamesService.CopyDatabaseFile);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(copy));
        Assert.True(Mvx.IoCProvider.Resolve<ISettingsStorageService>().DatabaseInitialized);
    }

    [Fact]
    public void ItalianAndTurkishHaveEveryEnglishTextWithItsPlaceholders()
    {
        var assembly = typeof(LocalizedStrings).Assembly;
        Dictionary<string, string> Texts(string name) => new ResourceManager(name, assembly)
            .GetResourceSet(CultureInfo.InvariantCulture, true, false).Cast<System.Collections.DictionaryEntry>()
            .ToDictionary(e => (string)e.Key, e => Regex.Replace((string)e.Value, @"[^{]*(\{[^}]*\})?", "$1"));

        var english = Texts("Melneto.Honeywell.ServiceTool.Localization.AppResources");
        // Comparing whole dictionaries requires each language to have exactly the English keys, no
        // more and no fewer.
        Assert.Equal(english, Texts("Melneto.Honeywell.ServiceTool.Localization.AppResources_it"));
        Assert.Equal(english, Texts("Melneto.Honeywell.ServiceTool.Localization.AppResources_tr"));
    }

    /// <summary>Settings from the main screen's menu.</summary>
    internal static async Task<SettingsViewModel> OpenSettings()
    {
        var main = await AppHost.WaitForScreen<MainViewModel>();
        await main.MenuItemClickCommand.ExecuteAsync(main.MenuItems[3]);
        return (SettingsViewModel)await AppHost.ShownInMain();
    }

    /// <summary>Settings' user data export, to this file.</summary>
    internal static async Task ExportUserData(string file)
    {
        var export = (await OpenSettings()).ExportUserDataCommand.ExecuteAsync();
        await AppHost.Answer(Intent.ActionCreateDocument, file);
        await AppHost.Tap("OK");
        await export;
    }

    /// <summary>The login (past the licence agreement when it shows) with the app's password: Home.</summary>
    private static async Task<HomeViewModel> Login()
    {
        // The licence screen shows only on some starts, so it is agreed to only when it is the top
        // activity's view model.
        if ((AndroidHost.TopActivity as MvvmCross.Views.IMvxView)?.ViewModel is EulaViewModel eula)
        {
            await eula.AgreeTermsCommand.ExecuteAsync();
        }

        var login = await AppHost.WaitForScreen<LoginViewModel>();
        // InitializeTask is awaited before the password is set and LoginCommand is run.
        await login.InitializeTask;
        login.Password = AppHost.AppPassword;
        await login.LoginCommand.ExecuteAsync();
        return (HomeViewModel)await AppHost.ShownInMain();
    }
}
