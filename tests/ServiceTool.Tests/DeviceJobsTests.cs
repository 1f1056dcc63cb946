using Android.App;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using MvvmCross;
using MvvmCross.Navigation;
using Xunit;
using DataLoggingStatus = Melneto.Honeywell.ServiceTool.ViewModels.Services.DataLoggingStatus;

namespace ServiceTool.Tests;

/// <summary>The jobs with the boiler's devices and the Combox itself, from the program's start on the Combox stand-in:
/// data logging, end-device firmware update, motherboard replacement, Combox firmware update.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class DeviceJobsTests
{
    [Fact]
    public async Task DataLoggingLogsTheTwoParametersChosenIntoACsvOfTheComboxValuesAndWithoutAChoiceIsUnavailable()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        await AppHost.OpenOperation("Data logging");
        var logging = (DataLoggingMainViewModel)(await AppHost.WaitForScreen<NavigationSectionViewModel>()).CurrentSectionViewModel;
        combox.Device.Values["00010005"] = "00000032"; // hot water 50 °C
        combox.Device.Values["00010006"] = "0000002D"; // flow 45 °C

        // Both parameters are chosen before switching on, so the CSV carries exactly these two
        // columns after the date.
        await Choose(logging, "Hot water temperature", "Flow temperature");
        await logging.SwitchSelectCommand.ExecuteAsync(); // on
        Assert.Equal(DataLoggingStatus.Logging, logging.DataloggingService.Status);
        await logging.SwitchSelectCommand.ExecuteAsync(); // off: the log is downloaded

        var csv = File.ReadAllLines(logging.DataloggingService.LogFileForCurrentReport.Path);
        Assert.Equal("Date,Hot water temperature (°C),Flow temperature (°C)", csv[0]);
        // At least one data row is required, since Assert.All over no rows would pass without
        // checking anything; each row must end with the two values, 0x32 = 50 and 0x2D = 45.
        Assert.NotEmpty(csv.Skip(1));
        Assert.All(csv.Skip(1), row => Assert.EndsWith(",50,45", row));
        // Switching off also marks the operation log stored under (1, 8) as finished.
        Assert.True(Storage.ServiceReports.GetOperationLogByTypeId(1, 8).Finished);

        await Choose(logging); // Done with no parameter chosen
        // Done with nothing chosen leaves no cell on the logging screen, and the screen then
        // reports logging unavailable; the check waits for that flag instead of reading it at
        // once.
        await AppHost.Until(() => !logging.ComboxConnectedAndParametersAvailable);
    }

    [Fact]
    public async Task TheEndDeviceFirmwareInstallUploadsTheFileFlashesToTheSuccessScreenAndLogsTheVersion()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        await AppHost.OpenOperation("Firmware update");
        await (await AppHost.WaitForScreen<ConnectToBoilerInfoViewModel>()).ContinueCommand.ExecuteAsync();
        var versions = await AppHost.WaitForScreen<EndDeviceVersionsViewModel>();
        await versions.InitializeTask;
        // Single fails the test if the versions screen offers no install button or more than one;
        // the command is not awaited, and the next screen is waited for instead.
        versions.Cells.OfType<ButtonCellModel>().Single().OnClickCommand.Execute(); // Install update of 1.3

        // The install command waits on a confirmation dialog, so it is started first, "Install" is
        // tapped, and only then is it awaited.
        var install = (await AppHost.WaitForScreen<InstallFirmwareViewModel>()).InstallCommand.ExecuteAsync();
        await AppHost.Tap("Install");
        await install;

        await AppHost.WaitForScreen<FirmwareUpdateSuccessfullViewModel>();
        Assert.Equal(File.ReadAllBytes("Data/controller_1_3.bin"), combox.Device.Files["ED_FW_file"]);
        var log = Storage.ServiceReports.GetOperationLogByTypeId(1, 10);
        Assert.Equal((true, "1.3"), (log.Finished, log.AdditionalInfo));
    }

    [Fact]
    public async Task TheBoardReplacementPastesTheParametersSavedBeforeTheSwapOntoTheNewBoardAndFinishes()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        // These are the old board's values, which the save step below copies into the app before
        // the swap.
        combox.Device.Values["00010001"] = "0000003C"; // heating 60 °C
        combox.Device.Values["00010002"] = "00000001"; // heating on
        combox.Device.Values["00010005"] = "00000032"; // hot water 50 °C
        await AppHost.OpenOperation("Board replacement");
        await (await AppHost.WaitForScreen<MBRConnectInfoViewModel>()).ContinueCommand.ExecuteAsync();
        await ((MBRParameterSetupSaveViewModel)(await AppHost.WaitForScreen<NavigationSectionViewModel>()).CurrentSectionViewModel).SaveCommand.ExecuteAsync();
        await (await AppHost.WaitForScreen<MBRParametersSavedViewModel>()).ContinueCommand.ExecuteAsync();
        await (await AppHost.WaitForScreen<MBRConnectToBoilerInfoViewModel>()).ContinueCommand.ExecuteAsync();

        // Changing the values after the save stands for the new board, so the paste below has
        // something to overwrite.
        combox.Device.Values["00010001"] = "00000028"; // the new board: heating 40 °C
        combox.Device.Values["00010005"] = "0000002D"; // hot water 45 °C
        await (await AppHost.WaitForScreen<MBREndDeviceVersionsViewModel>()).SkipCommand.ExecuteAsync();
        var load = await AppHost.WaitForScreen<MBRParameterSetupLoadViewModel>();
        // The load screen reads the new board first; waiting for its first cell to show 40 °C
        // (0x28) keeps the paste from running before that read.
        await AppHost.Until(() => load.Cells.OfType<ActionInputParameterCellModel>().First().Subtitle == "Current value: 40 °C");
        await load.PasteCommand.ExecuteAsync();

        // Each written value is parsed back from hex: 0000003C is 60, 00000001 is 1 and 00000032
        // is 50, the values saved before the swap.
        Assert.Equal((60, 1, 50), (Hex(combox.Device.Values["00010001"]), Hex(combox.Device.Values["00010002"]), Hex(combox.Device.Values["00010005"])));
        await (await AppHost.WaitForScreen<MBROperationCompletedViewModel>()).FinishCommand.ExecuteAsync();
        Assert.True(Storage.ServiceReports.GetOperationLogByTypeId(1, 11).Finished);
        await AppHost.WaitForScreen<ServiceReportViewModel>();
    }

    [Fact]
    public async Task SettingsOfferTheNewestComboxFirmwareWhoseUpdateUploadsItAndAfterTheRestartTheAppIsBackInSettingsOfferingNone()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        var main = await AppHost.WaitForScreen<MainViewModel>();
        // MenuItems[3] is reached by position, and the cast on the next line fails if that item
        // opens anything other than Settings.
        await main.MenuItemClickCommand.ExecuteAsync(main.MenuItems[3]);
        var settings = (SettingsViewModel)await AppHost.ShownInMain();
        await AppHost.Until(() => settings.ComboxFirmwareUpdateAvailable);
        Assert.Equal("Update available: 1.1", settings.ComboxFirmwareUpdateText);

        // Started unawaited: the update waits on two dialogs, the install confirmation and the
        // cable notice, which are answered before it is awaited.
        var update = settings.UpdateComboxFirmwareCommand.ExecuteAsync();
        await AppHost.Tap("Install");
        await AppHost.Tap("Got it"); // the cables are connected
        await update;

        Assert.Equal(File.ReadAllBytes("Data/combox_1_1.bin"), combox.Device.Files["ST_FW_file"]);
        // After the upload the app shows the reconnect screen, returns to the main screen and
        // shows Settings again, now reading version 1.1.
        await AppHost.WaitForScreen<ReflashComboxReconnectViewModel>(); // the Combox restarts
        await AppHost.WaitForScreen<MainViewModel>();
        var again = Assert.IsType<SettingsViewModel>(await AppHost.ShownInMain());
        await AppHost.Until(() => again.ComboxFirmwareVersionText == "1.1" && !again.ComboxFirmwareUpdateAvailable); // the newest: none offered
    }

    [Fact]
    public async Task LeavingTheFolderPickerOfALogExportClosesItsProgressDialog()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        var log = Path.GetTempFileName(); // an empty log of the boiler Kitchen
        await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<DataLoggingLogDetailViewModel, DataLoggingLogDetailViewModel.Parameter>(
            new DataLoggingLogDetailViewModel.Parameter { CsvLogFilePath = log, Context = new OperationContextRequestBy2 { BoilerId = 1 } });
        var detail = await AppHost.WaitForScreen<DataLoggingLogDetailViewModel>();

        foreach (var export in new[] { "Send by email (zip)", "Save to files" })
        {
            // The count taken before the export lets the wait below notice the folder picker's new
            // intent on each pass of the loop.
            var intents = AndroidHost.OtherAppIntents.Count;
            var exporting = detail.ExportLogDataCommand.ExecuteAsync();
            await AppHost.Tap(export);
            await AppHost.Tap("OK");
            await AppHost.Until(() => AndroidHost.OtherAppIntents.Count > intents); // the folder picker
            // Cancelling the picker ends the export, and no progress dialog may remain open after
            // it.
            AndroidHost.SetActivityResult(Result.Canceled, null);
            await exporting;
            Assert.DoesNotContain(AndroidHost.Windows, w => w is ProgressDialog);
        }
    }

    [Fact]
    public async Task ALoggingOfAnotherReportOnTheComboxIsReportedAndSwitchingOnReplacesItWithThisReportsLogging()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(2);
        using var client = combox.CreateClient();
        var other = new DataLoggingParameters { DatabaseVersion = 7 };
        await client.StartDataLogging(Array.Empty<ComboxRecipe>(), other);

        await AppHost.OpenOperation("Data logging");
        var logging = (DataLoggingMainViewModel)(await AppHost.WaitForScreen<NavigationSectionViewModel>()).CurrentSectionViewModel;
        await AppHost.Tap("Continue"); // "The log on the Combox belongs to another boiler."
        await Choose(logging, "Hot water temperature");
        // Switching on asks before replacing the other logging; "Continue" confirms, and the
        // command is awaited after that.
        var on = logging.SwitchSelectCommand.ExecuteAsync();
        await AppHost.Tap("Continue");
        await on;

        Assert.Equal(DataLoggingStatus.Logging, logging.DataloggingService.Status);
        Assert.Equal(1, (await client.GetDataLoggingStatus(other)).DataLoggingParameters.DatabaseVersion); // the report's id
    }

    /// <summary>
    /// Resolved on each use, because every fixture initializes a new container and a cached
    /// instance would belong to an earlier test.
    /// </summary>
    private static IServiceToolDomainStorage Storage => Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>();

    private static int Hex(string value) => Convert.ToInt32(value, 16);

    /// <summary>The logging's parameters edited to the ones named, then Done; the logging screen shows them again.</summary>
    private static async Task Choose(DataLoggingMainViewModel logging, params string[] parameters)
    {
        await logging.EditParametersCommand.ExecuteAsync();
        var list = await AppHost.WaitForScreen<DataLoggingParametersListViewModel>();
        await list.InitializeTask;
        // Only cells whose selection differs from the wanted one are toggled: with A selected and
        // B wanted, A and B are each toggled once. The cells are listed before any toggle.
        foreach (var cell in list.Cells.OfType<DataLoggingListParamCellModel>().Where(c => c.IsSelected != parameters.Contains(c.Title)).ToList())
        {
            await list.SelectCommand.ExecuteAsync(cell);
        }

        await list.DoneCommand.ExecuteAsync();
        // Waits until the logging screen shows one cell per chosen parameter, or zero when none is
        // chosen.
        await AppHost.Until(() => logging.Cells.Count() == parameters.Length);
    }
}
