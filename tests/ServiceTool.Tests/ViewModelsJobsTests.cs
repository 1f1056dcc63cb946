/*
 * Runs the app's own jobs end to end on a started app host, its database and a Combox device
 * fixture whose Values map recipe ids to the raw answers the device gives. Each test starts the
 * host on the fixture's URL and seeds rows through the context that StartWithDatabase opens. It
 * then resolves the real service from the MvvmCross container and checks its result: the
 * role-password recovery, the parameters snapshot, the runtime error lists and the action cell
 * factory. The xUnit collection attribute keeps these tests from running in parallel with the
 * others in the same collection.
 */
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Database.Storage;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using MvvmCross;
using Xunit;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace ServiceTool.Tests;

/// <summary>015's view models and services as the app starts them, on the database and the Combox stand-in.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class ViewModelsJobsTests
{
    /// <summary>
    /// Shared recipe used by two tests; each inserts it into the database it starts.
    /// </summary>
    private static readonly ComRecipe Temperature = new() { Key = "T", RcpId = "0001002A", Snifit = "9", JsonData = "{}" };

    [Fact]
    public async Task AComboxThatRefusesTheSavedRolePasswordSendsToTheComboxLoginWhichKeepsTheRightOne()
    {
        using var combox = new ComboxDeviceFixture(rolePassword: "installer");
        AppHost.Start(combox.Device.HostUrl);
        // Saves the hash of "old" as the known role password, which the device, set up with
        // "installer", refuses.
        Mvx.IoCProvider.Resolve<ISettingsStorageService>().DatabasePasswordConfiguration = new DatabasePasswordConfiguration { DatabasePasswordHash = Sha256("old") };
        // Restarts so the services resolved below belong to an app starting with that saved hash.
        AppHost.Restart();
        var client = Mvx.IoCProvider.Resolve<IComboxClient>();
        client.Configuration.InitialConfigurationValue = 1; // LoginViewModel sets the configuration of the settings
        var passwordService = Mvx.IoCProvider.Resolve<IComboxPasswordService>();
        // Subscribing before the licence change below means the password check is already
        // listening when the configuration changes.
        passwordService.SubscribePasswordCheck();

        client.Configuration.SetLicenceFile(new byte[] { 0 });

        // The refused password is expected to lead to the Combox login screen, so the test waits
        // until it is shown.
        await AppHost.WaitForScreen<ComboxLoginViewModel>();
        // ClearTask on the top activity's intent shows that the login screen replaces the back
        // stack rather than sitting on top of it.
        Assert.True(AndroidHost.TopActivity.Intent.Flags.HasFlag(ActivityFlags.ClearTask));
        // A wrong password returns false; the device's own password returns true and, as the next
        // assert checks, replaces the stored hash.
        Assert.False(await passwordService.SetNewPassword("wrong"));
        Assert.True(await passwordService.SetNewPassword("installer"));
        Assert.Equal(Sha256("installer"), Mvx.IoCProvider.Resolve<ISettingsStorageService>().DatabasePasswordConfiguration.DatabasePasswordHash);
    }

    [Fact]
    public async Task TheParametersSnapshotReadsTheBoilerInOrderAndFailsOnAnUnknownParameterUnlessToldToSkipIt()
    {
        using var combox = new ComboxDeviceFixture();
        var context = StartWithDatabase(combox);
        // U has a recipe in the database, but the device is given no value for its RcpId, which is
        // what makes parameter 3 unknown below.
        context.ComRecipes.InsertRange(new[] { Temperature, new ComRecipe { Key = "U", RcpId = "0001002B", Snifit = "9", JsonData = "{}" } });
        var read = new Parameter { Id = 1, ComRecipeKey = "T" };
        var separator = new Parameter { Id = 2, IsSeparator = true };
        var unknown = new Parameter { Id = 3, ComRecipeKey = "U" };
        // Raw device answer for the temperature recipe; the snapshot below shows it coming back as
        // 21.5.
        combox.Device.Values[Temperature.RcpId] = "000000D7";
        var snapshots = Mvx.IoCProvider.Resolve<IParametersSnapshotService>();
        var listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();

        // The separator is listed first to check that the output keeps the input order and that
        // separators are not read.
        var snapshot = await snapshots.TakeParametersSnapshot(new[] { separator, read }, listener, default, serviceReportId: 5);

        // Separators get NaN instead of a reading, and every entry carries the given service
        // report id 5.
        Assert.Equal(new[] { (2, double.NaN, 5), (1, 21.5, 5) }, snapshot.Select(p => (p.ParameterId, p.Value, p.ServiceReportId)));
        // Progress and total both count only the one readable parameter, not the separator.
        Assert.Equal((1, 1), (listener.Progress, listener.TotalCount));
        // Without skipUnknown, one unreadable parameter fails the whole snapshot with a
        // UIException, even with a null listener.
        var error = await Assert.ThrowsAsync<UIException>(() => snapshots.TakeParametersSnapshot(new[] { read, unknown }, null, default));
        Assert.Equal("The parameters could not be read.", error.Message);
        // With skipUnknown the unreadable parameter is dropped and the readable one is still
        // returned.
        Assert.Equal(new[] { 1 }, (await snapshots.TakeParametersSnapshot(new[] { read, unknown }, null, default, skipUnknown: true)).Select(p => p.ParameterId));
    }

    [Fact]
    public async Task TheRuntimeErrorsShowTheBoilersActualErrorAndItsErrorHistoryFromTheDatabaseCodes()
    {
        using var combox = new ComboxDeviceFixture();
        var context = StartWithDatabase(combox);
        var actual = new ComRecipe { Key = "A", RcpId = "00010001", Snifit = "6", JsonData = "{}" };
        var history = new HistoryErrorRecipePair
        {
            ErrorRecipe = new ComRecipe { Key = "H", RcpId = "00010002", Snifit = "6", JsonData = "{}" },
            DurationRecipe = new ComRecipe { Key = "D", RcpId = "00010003", Snifit = "6", JsonData = "{}" }
        };
        // Code 31 is known only through the map for boiler type 4, which the operation context
        // below passes in.
        context.ErrorCodes.Insert(new ErrorCode { Id = 1, Code = "31", DisplayedCode = "E31", ErrorNameLocalizedKey = "ERR31" });
        context.BoilerTypeErrorCodeMaps.Insert(new BoilerTypeErrorCodeMap { Id = 1, BoilerTypeId = 4, ErrorCodeId = 1 });
        context.LocalizedStrings.Insert(new LocalizedString { Key = "ERR31", Language = "en", Value = "No flame" });
        // Hex 1F is 31, so the actual error matches the seeded code; the history error, hex 20, is
        // 32, which has no row and so falls back to "Unknown error".
        combox.Device.Values[actual.RcpId] = "0000001F";
        combox.Device.Values[history.ErrorRecipe.RcpId] = "00000020";
        // The duration value 5 comes back as five hours.
        combox.Device.Values[history.DurationRecipe.RcpId] = "00000005";
        var runtimeErrors = Mvx.IoCProvider.Resolve<IRuntimeErrorService>();

        await runtimeErrors.Initialize(actual, new List<HistoryErrorRecipePair> { history }, new OperationContextRequestBy2 { BoilerTypeId = 4 });

        var actualError = Assert.IsType<RuntimeErrorDetailItemCellModel>(Assert.Single(runtimeErrors.ActualErrorCells.Items));
        // The title joins the displayed code and the English localized name.
        Assert.Equal("E31 No flame", actualError.Title);
        var historyError = Assert.IsType<RuntimeErrorHistoryItemCellModel>(Assert.Single(runtimeErrors.HistoryCells.Items)).ErrorData;
        Assert.Equal(("32", "Unknown error", TimeSpan.FromHours(5)), (historyError.DisplayedCode, historyError.Name, historyError.Duration));
        runtimeErrors.Cancel();
    }

    [Fact]
    public void TheCellFactoryMakesTheCellOfEachActionTypeAndNamesTheValuesOfEnumParameters()
    {
        using var combox = new ComboxDeviceFixture();
        var context = StartWithDatabase(combox);
        context.ComRecipes.Insert(Temperature);
        context.ParameterValueEnums.Insert(new ParameterValueEnum { Id = 1 });
        context.ParameterValueEnumChoices.InsertRange(new[]
        {
            new ParameterValueEnumChoice { Id = 1, ParameterValueEnumId = 1, Value = 0, NameLocalizedStringKey = "OFF" },
            new ParameterValueEnumChoice { Id = 2, ParameterValueEnumId = 1, Value = 1, NameLocalizedStringKey = "ON" }
        });
        context.LocalizedStrings.Insert(new LocalizedString { Key = "ON", Language = "en", Value = "On" });
        // Parameter 1 is a plain value; parameter 2 uses the enum whose choices are 0 OFF and 1
        // ON, and only ON has an English string.
        context.Parameters.InsertRange(new[] { new Parameter { Id = 1, ComRecipeKey = "T" }, new Parameter { Id = 2, ComRecipeKey = "T", ParameterValueEnumId = 1 } });
        var storage = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>();
        // Builds an initializer for one action; the doubled braces in the interpolated string give
        // Data such as {"ParameterId":2}.
        ActionParameterCellInitializer Cell(string type, int parameterId = 1, DefaultParameterSet defaults = null)
            => new(new Action { Type = type, Data = $"{{\"ParameterId\":{parameterId}}}" }, storage, ParameterSectionType.Default, defaultSet: defaults);

        Assert.IsType<ActionHeaderCellModel>(ActionCellFactory.GetActionCell(Cell("Group")));
        Assert.IsType<ActionInputParameterCellModel>(ActionCellFactory.GetActionCell(Cell("Input_Parameter")));
        Assert.IsType<ErrorHistoryCellModel>(ActionCellFactory.GetActionCell(Cell("Error_History")));
        // The same Error_History type gives the enum variant when its parameter has a value enum.
        Assert.IsType<ErrorHistoryEnumCellModel>(ActionCellFactory.GetActionCell(Cell("Error_History", 2)));
        // An unrecognized type falls back to the base cell, and editable: false is carried onto
        // it.
        Assert.False(Assert.IsType<BaseActionCellModel>(ActionCellFactory.GetActionCell(Cell("Unknown"), editable: false)).Editable);

        var input = Assert.IsType<ActionEnumInputParameterCellModel>(ActionCellFactory.GetActionCell(Cell("Input", 2)));
        // Value 1 picks choice ON, whose localized name is On; the subtitle keeps a trailing
        // space.
        input.ProcessComboxValue(new ComboxValue { Value = 1 });
        Assert.Equal("Current value: On ", input.Subtitle);
        var defaults = new DefaultParameterSet { DefaultParameter = new List<DefaultParameter> { new() { ParameterId = 2, Value = 1 } } };
        // The default value 1 for parameter 2 is found in the given set and named through the same
        // enum.
        var reset = Assert.IsType<ActionEnumResetParameterCellModel>(ActionCellFactory.GetResetCell(Cell("Reset_Parameter", 2, defaults)));
        Assert.Equal("Default value: On ", reset.DefaultValueDescription);
    }

    private static ServiceToolDbContext StartWithDatabase(ComboxDeviceFixture combox)
    {
        AppHost.Start(combox.Device.HostUrl);
        // The database is unlocked before migration, and the context is opened only afterwards on
        // the connection manager's connection, so seeded rows land in the migrated tables.
        Mvx.IoCProvider.Resolve<ISecurityService>().UnlockDatabase("app password");
        Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().MigrateDatabase();
        return new ServiceToolDbContext(Mvx.IoCProvider.Resolve<LockingDbConnectionManager>().GetConnection());
    }

    /// <summary>
    /// Hashes the UTF-8 bytes; xUnit compares the resulting arrays element by element.
    /// </summary>
    private static byte[] Sha256(string password) => SHA256.HashData(Encoding.UTF8.GetBytes(password));
}
