/*
 * Drives the app end to end against a ComboxDeviceFixture, whose Values dictionary maps recipe ids
 * to hex strings that the tests seed, poll and assert on. Each test starts the app with
 * AppHost.FirstStart and makes a boiler with AppHost.NewBoiler. It then works the screens through
 * view-model commands, AndroidHost menu items and back presses, and dialog buttons tapped by their
 * text. Saved results are checked through IServiceToolDomainStorage, resolved from
 * Mvx.IoCProvider, and device results through the fixture's values. Screens load asynchronously,
 * so most checks first wait with AppHost.Until or WaitForScreen.
 */
using Android.App;
using Android.Widget;
using Droid;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.OperationCells;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
using Xunit;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace ServiceTool.Tests;

/// <summary>The jobs of a boiler's service report from the program's start on the Combox stand-in (its values are
/// kept in hex by recipe id: 00010001 heating temperature, 00010004 installer password, 00010005 hot water
/// temperature, 00010007 combustion, 00010010 actual error, 00010011 error reset), and the rules they rest on.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class ServiceReportJobsTests
{
    /// <summary>
    /// Option-menu ids passed to AndroidHost.SelectOptionsItem: edit turns on the reports list's
    /// multi-select mode, delete removes the selected rows, and reset all starts the parameter
    /// reset dialogs.
    /// </summary>
    private const int EditMenuItem = 0x11c7, DeleteMenuItem = 0x4c8, ResetAllMenuItem = 3356;

    [Fact]
    public async Task ABoilerMadeAndItsOwnerInfoSavedOpensItsReportsMaintenanceAndItsDeletionTakesItsReports()
    {
        // A new fixture per test, disposed when the test ends, so Combox values never carry over
        // between tests.
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        var storage = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>();

        // With 1 the new report holds a single Maintenance operation and opens on its connection
        // step; 0, in the commissioning test, gives a commissioning report instead.
        await AppHost.NewBoiler(1);

        var first = Assert.IsType<SkippableConnectionViewModel>((await AppHost.WaitForScreen<NavigationSectionViewModel>()).CurrentSectionViewModel);
        // The skip text counts the pages after the current one: on page 1 of 4 that is 4 − 1 = 3.
        Assert.Equal("Skip 3 steps", first.SkipCommandText); // page 1 of 4
        var boiler = Assert.Single(storage.Boilers.GetBoilersList(true));
        Assert.Equal(("Kitchen", "Test brand", "Test boiler"), (boiler.BoilerName, boiler.BoilerBrandName, boiler.BoilerTypeName));
        // The one report has exactly one operation log, whose id 2 is Maintenance.
        Assert.Equal(2, Assert.Single(Assert.Single(storage.ServiceReports.GetReports()).OperationLogs).OperationId); // Maintenance

        // picked again from Home's list, the boiler shows its owner info, which stays while the e-mail has no domain
        await (await BoilersFromHome()).Cells.OfType<DetailCellModel>().Single().OnClickCommand.ExecuteAsync();
        var owner = await AppHost.WaitForScreen<BoilerOwnerInfoViewModel>();
        // The e-mail field is found as the only text cell with a validation regex; the name is the
        // first text cell.
        var (name, email) = (owner.Cells.OfType<TextCellModel>().First(), owner.Cells.OfType<TextCellModel>().Single(c => c.ValidationRegex != null));
        name.Value = "Anna";
        email.Value = "anna@example";
        await owner.SaveCommand.ExecuteAsync();
        // An address without a domain fails validation, so saving keeps the same screen instance
        // and adds no report: the count stays 1.
        Assert.Same(owner, await AppHost.WaitForScreen<BoilerOwnerInfoViewModel>());
        Assert.Equal(1, storage.ServiceReports.GetReportsCount());

        // Once the address is valid, saving leaves the screen, stores both fields on the boiler's
        // detail and adds a report, so the count goes from 1 to 2.
        email.Value = "anna@example.com";
        await owner.SaveCommand.ExecuteAsync();
        await AppHost.WaitForScreen<NavigationSectionViewModel>();
        var detail = storage.Boilers.GetBoilerDetailById(boiler.BoilerId);
        Assert.Equal(("Anna", "anna@example.com"), (detail.ClientName, detail.ClientEmail));
        Assert.Equal(2, storage.ServiceReports.GetReportsCount());

        var boilers = await BoilersFromHome();
        // RunOnRow starts the row's More command and returns its task, which ends only after the
        // menu choice and the confirmation, so it is awaited after both taps.
        var menu = Screen.RunOnRow(boilers.Cells.OfType<DetailCellModel>().Single(), nameof(DetailCellModel.MoreCommand));
        await AppHost.Tap("Delete boiler");
        await AppHost.Tap("OK");
        await menu;
        // Deleting the boiler removes its row, the boiler itself and both of its reports.
        Assert.DoesNotContain(boilers.Cells, c => c is DetailCellModel);
        Assert.Empty(storage.Boilers.GetBoilersList(true));
        Assert.Equal(0, storage.ServiceReports.GetReportsCount());
    }

    [Fact]
    public async Task AParameterWrittenInItsGroupReachesTheComboxWithinItsLimitsAndResetAllWritesTheDefaultSet()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        await AppHost.OpenOperation("Parameters setup");
        var groups = Assert.IsType<DialogSectionViewModel>((await AppHost.WaitForScreen<NavigationSectionViewModel>()).CurrentSectionViewModel);

        // Reset all asks for a set, then confirms twice before the values are written.
        AndroidHost.SelectOptionsItem(ResetAllMenuItem);
        await AppHost.Tap("Default values");
        await AppHost.Tap("OK");
        await AppHost.Tap("OK"); // the set marked as the boiler's, Factory settings: 60 °C, On, 50 °C
        // Waits until all three defaults have been written before reading them.
        await AppHost.Until(() => new[] { "00010001", "00010002", "00010005" }.All(combox.Device.Values.ContainsKey));
        // The installer password is written along with the defaults; 3C and 32 are 60 and 50 in
        // hex, the factory temperatures.
        Assert.Equal(("4D2", "3C", "1", "32"), (combox.Device.Values["00010004"], combox.Device.Values["00010001"], combox.Device.Values["00010002"], combox.Device.Values["00010005"]));

        // The command's task is held until the group is picked and confirmed.
        var pick = groups.DialogCellModel.OnClickCommand.ExecuteAsync(); // the group's drop-down row
        await AppHost.Tap("Hot water");
        await AppHost.Tap("OK");
        await pick;
        var water = Assert.Single(groups.Cells.OfType<ActionInputParameterCellModel>());
        var input = await ValueDialog(groups.SelectCommand, water);
        // Kept so the value shown can be checked after the edit is cancelled.
        var shown = water.CurrentValue;
        input.View.FindViewById<Button>(Resource.Id.button_Plus).PerformClick();
        // Plus raises 50 by one resolution step, giving 51.
        Assert.Equal("51", input.View.FindViewById<EditText>(Resource.Id.editText).Text); // 50 and its resolution
        input.View.FindViewById<EditText>(Resource.Id.editText).Text = "58";
        await AppHost.Tap("Cancel");
        // Neither the plus step nor the typed 58 reaches the row once Cancel is tapped.
        Assert.Equal(50, shown.Value); // a cancelled edit leaves the value read from the Combox
        input = await ValueDialog(groups.SelectCommand, water);
        input.View.FindViewById<EditText>(Resource.Id.editText).Text = "70"; // above its 40..60
        await AppHost.Tap("OK");
        // 70 fails the range check, so OK leaves the dialog open among the windows.
        Assert.Contains(input, AndroidHost.Windows);
        input.View.FindViewById<EditText>(Resource.Id.editText).Text = "55";
        await AppHost.Tap("OK");
        // 55 is inside 40..60 and is written as hex 37.
        await AppHost.Until(() => combox.Device.Values["00010005"] == "37");
        Assert.Equal("37", combox.Device.Values["00010005"]);
    }

    [Fact]
    public async Task TheCombustionCheckSendsItsClampedValueAlsoAfterACommentAndTheRuntimeSectionShowsAndResetsTheActualError()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        await AppHost.OpenOperation("Checks");
        var checks = await AppHost.WaitForScreen<NavigationSectionViewModel>();
        // Three Next presses move from page 1 to page 4, the combustion check.
        for (var page = 1; page < 4; page++)
        {
            await checks.NextSectionCommand.ExecuteAsync(); // past hot water, curve A and curve B
        }

        var combustion = Assert.IsType<CombustionCheckViewModel>(checks.CurrentSectionViewModel);
        // On showing, the page writes its minimum; FF0A carries 10 in its low byte.
        await AppHost.Until(() => combox.Device.Values.GetValueOrDefault("00010007") == "FF0A");
        Assert.Equal("FF0A", combox.Device.Values["00010007"]); // test mode at its minimum, 10 %
        // Lets the page's repeated minimum arrive first, so the write checked next is the one made
        // by setting the value.
        combox.WaitForTheApp(); // the page sends its minimum twice (on creation and on resume)
        combustion.Value = 150;
        // 150 is clamped to the 100 maximum, which is sent as FF64, 0x64 being 100.
        Assert.Equal(100, combustion.Value);
        await AppHost.Until(() => combox.Device.Values["00010007"] == "FF64");
        Assert.Equal("FF64", combox.Device.Values["00010007"]);

        // a comment added pauses the check (the boiler released); back on the page, it holds the boiler again and sends
        var comment = await AppHost.AddComment(combustion.Cells.OfType<ActionTextCellModel>().First());
        combox.WaitForTheApp();
        Assert.Equal("0", combox.Device.Values["00010007"]);
        comment.Comment = "Flame stable";
        await comment.DoneCommand.ExecuteAsync();
        await AppHost.Until(() => combox.Device.Values["00010007"] == "FF0A");
        combox.WaitForTheApp();
        // After the comment the page starts again from its minimum, not the 100 it held before,
        // and shows that value.
        Assert.Equal((10, "10%"), (combustion.Value, combustion.ValueDescription)); // the page shows what it holds
        combustion.Value = 100;
        await AppHost.Until(() => combox.Device.Values["00010007"] == "FF64");
        // Leaving the check through Home also writes 0.
        AndroidHost.SelectOptionsItem(Android.Resource.Id.Home);
        await AppHost.Until(() => combox.Device.Values["00010007"] == "0");
        Assert.Equal("0", combox.Device.Values["00010007"]); // released

        // The actual error is seeded before the Errors screen opens, so its first read finds it.
        combox.Device.Values["00010010"] = "1"; // F01, resettable
        await AppHost.OpenOperation("Errors");
        var runtime = await AppHost.WaitForScreen<RuntimeSectionViewModel>();
        await AppHost.Until(() => runtime.IsResetAvailable);
        Assert.Equal("F01 No flame", Assert.Single(runtime.RuntimeErrorService.ActualErrorCells.Items).Title);
        // The reset task ends only after both confirmations are tapped; the reset recipe then
        // holds 1.
        var reset = runtime.ResetErrorsCommand.ExecuteAsync();
        await AppHost.Tap("Yes");
        await AppHost.Tap("OK");
        await reset;
        Assert.Equal("1", combox.Device.Values["00010011"]);
    }

    [Fact]
    public async Task TheErrorsScreenFollowsTheComboxAfterADetailScreenWithEachHistoryRowOnceAndASecondVisitShowsTheComboxsHistoryOnly()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        (combox.Device.Values["00010010"], combox.Device.Values["0001000C"], combox.Device.Values["0001000D"]) = ("1", "2", "5"); // F01, F02 in the history
        await AppHost.OpenOperation("Errors");
        var runtime = await AppHost.WaitForScreen<RuntimeSectionViewModel>();
        // Reads the history titles at each call, so every wait below sees the current rows.
        string[] History() => runtime.RuntimeErrorService.HistoryCells.Items.Select(c => c.Title).ToArray();
        await AppHost.Until(() => History().Contains("F02 Overheating"));
        combox.Device.Values["0001000C"] = "1";
        // Waiting for exactly one title shows a row read again replaces its old cell instead of
        // adding a second.
        await AppHost.Until(() => History().SequenceEqual(new[] { "F01 No flame" })); // the row read again is refreshed

        await runtime.SelectCommand.ExecuteAsync(runtime.RuntimeErrorService.ActualErrorCells.Items.Single());
        await AppHost.WaitForScreen<RuntimeErrorDetailViewModel>();
        AndroidHost.PressBack();
        combox.Device.Values["00010010"] = "2";
        // The wait also requires initialization to be over, so the history compared next is from a
        // finished reload.
        await AppHost.Until(() => runtime.RuntimeErrorService.ActualErrorCells.Items.Single().Title == "F02 Overheating" && !runtime.RuntimeErrorService.InitializationInProgress);
        Assert.Equal(new[] { "F01 No flame" }, History());

        AndroidHost.PressBack();
        // The history is cleared on the Combox before the Errors screen is opened again.
        combox.Device.Values["0001000C"] = "0"; // the history deleted
        var report = await AppHost.WaitForScreen<ServiceReportViewModel>();
        await report.SelectCommand.ExecuteAsync(report.Cells.OfType<OperationBaseCellModel>().Single(c => c.Title == "Errors"));
        var again = await AppHost.WaitForScreen<RuntimeSectionViewModel>();
        await AppHost.Until(() => again.RuntimeErrorService.ActualErrorCells.Items.Any() && !again.RuntimeErrorService.InitializationInProgress);
        // The second screen shows no history at all, so nothing is kept from the first visit.
        Assert.Empty(again.RuntimeErrorService.HistoryCells.Items);
    }

    [Fact]
    public async Task TwoReportsDeletedAtOnceInTheMultiSelectModeLeaveTheRestCountedInTheMenu()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2); // the only report: the app opens it
        AndroidHost.PressBack();
        // Two more boilers, each made with its own brand and type arguments, starting from the
        // drawer's first item.
        foreach (var (brand, type) in new[] { (0, 1), (1, 0) })
        {
            var drawer = await AppHost.WaitForScreen<MainViewModel>();
            await drawer.MenuItemClickCommand.ExecuteAsync(drawer.MenuItems[0]);
            await AppHost.NewBoiler(2, brand, type);
        }

        var reports = (ReportsViewModel)await AppHost.ShownInMain();
        // Rows captured before deleting, so the remaining one can be compared by reference.
        var cells = reports.Cells.OfType<ReportCellModel>().ToList();
        AndroidHost.SelectOptionsItem(EditMenuItem);
        await reports.ItemSelectedCommand.ExecuteAsync(cells[0]);
        await reports.ItemSelectedCommand.ExecuteAsync(cells[2]);
        AndroidHost.SelectOptionsItem(DeleteMenuItem);

        // Only the middle report remains, as the same cell instance and as the single stored
        // report.
        Assert.Same(cells[1], Assert.Single(reports.Cells.OfType<ReportCellModel>()));
        Assert.Equal(cells[1].ReportId, Assert.Single(Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ServiceReports.GetReports()).Id);
        // Deleting also ends multi-select mode, and the drawer's second item counts the one report
        // left.
        Assert.False(reports.MultiSelectModeEnabled);
        Assert.Equal(1, (await AppHost.WaitForScreen<MainViewModel>()).MenuItems[1].NotificationsCount);
    }

    [Fact]
    public async Task TheCommissioningButtonMakesACommissioningReportWhoseOperationWritesAProtectedParameterWithItsPassword()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        // Seeded so the parameter row has a Combox value before its dialog is opened.
        combox.Device.Values["00010001"] = "3C";

        await AppHost.NewBoiler(0);

        // Made through NewBoiler(0), the only report is flagged as commissioning.
        Assert.True(Assert.Single(Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ServiceReports.GetReports()).IsComminsion);
        var parameters = Assert.IsType<ParameterSectionViewModel>((await AppHost.WaitForScreen<NavigationSectionViewModel>()).CurrentSectionViewModel);
        var input = await ValueDialog(parameters.SelectCommand, parameters.Cells.OfType<ActionInputParameterCellModel>().First());
        input.View.FindViewById<EditText>(Resource.Id.editText).Text = "70";
        await AppHost.Tap("OK");
        await AppHost.Until(() => combox.Device.Values["00010001"] == "46");
        // 70 arrives as hex 46, with the installer password also written, since this parameter is
        // protected.
        Assert.Equal(("4D2", "46"), (combox.Device.Values.GetValueOrDefault("00010004"), combox.Device.Values["00010001"]));
    }

    [Fact]
    public async Task TheReportsListCountsEachGroupDropsAnEmptiedOneAndForgetsTheSelectionWhenTheModeIsLeft()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        var reportsStore = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ServiceReports;
        var boilerId = reportsStore.GetReports().Single().BoilerId;
        // Two more reports for the same boiler are stored directly; the newest, found by the
        // largest id, is then marked finished with a file name.
        reportsStore.InsertServiceReport(new ServiceReport { CreatedAt = DateTime.UtcNow, BoilerId = boilerId });
        reportsStore.InsertServiceReport(new ServiceReport { CreatedAt = DateTime.UtcNow, BoilerId = boilerId });
        reportsStore.UpdateServiceReport(reportsStore.GetReports().Max(r => r.Id), "finished.pdf", DateTime.UtcNow, true);
        AndroidHost.PressBack();

        var reports = (ReportsViewModel)await AppHost.ShownInMain();
        // Group titles carry their counts: two unfinished reports, one finished.
        Assert.Equal(new[] { "Unfinished (2)", "Finished (1)" }, reports.Cells.Groups.Select(g => g.Title));
        AndroidHost.SelectOptionsItem(EditMenuItem);
        await reports.ItemSelectedCommand.ExecuteAsync(reports.Cells.OfType<ReportCellModel>().First());
        AndroidHost.SelectOptionsItem(Android.Resource.Id.Home);
        // Leaving the mode through Home clears the selection count.
        Assert.Equal(0, reports.NumberOfSelectItems);

        await reports.DeleteItemCommand.ExecuteAsync(reports.Cells.OfType<ReportCellModel>().Single(r => r.IsFinished));
        // Deleting the only finished report drops its group, leaving two reports stored.
        Assert.Equal(new[] { "Unfinished (2)" }, reports.Cells.Groups.Select(g => g.Title));
        Assert.Equal(2, reportsStore.GetReportsCount());
    }

    /// <summary>From an operation shown: back to its report, to the reports list, then Home's Maintenance button.</summary>
    private static async Task<SelectBoilerViewModel> BoilersFromHome()
    {
        // The first press returns to the report, the second to the reports list.
        AndroidHost.PressBack();
        AndroidHost.PressBack();
        var drawer = await AppHost.WaitForScreen<MainViewModel>();
        await drawer.MenuItemClickCommand.ExecuteAsync(drawer.MenuItems[0]);
        var home = (HomeViewModel)await AppHost.ShownInMain();
        // The home screen's second button opens the boiler list.
        await home.RowSelectedCommand.ExecuteAsync(home.HomescreenButtons[1]);
        var boilers = await AppHost.WaitForScreen<SelectBoilerViewModel>();
        // Awaits the list's loading, so callers can read its cells at once.
        await boilers.InitializeTask;
        return boilers;
    }

    /// <summary>The numeric dialog of a parameter's row tapped, once the row shows the Combox's value.</summary>
    private static async Task<AlertDialog> ValueDialog(IMvxCommand<BaseCellModel> select, ActionInputParameterCellModel row)
    {
        // Waits until the row shows a value and its loader is hidden; opening it earlier would
        // show no value read from the Combox.
        await AppHost.Until(() => row.CurrentValue != null && !row.IsLoaderVisible);
        // Not awaited: the command shows the dialog, which the last AlertDialog among the windows
        // then is.
        select.Execute(row);
        return AndroidHost.Windows.OfType<AlertDialog>().Last();
    }
}
