using System.Globalization;
using Melneto.Honeywell.ServiceTool.ComboxClient;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>The Combox client as the app builds it, talking to the Combox stand-in on 127.0.0.1.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class ComboxClientTests
{
    // conversion rule 9: a short in tenths
    private static readonly ComboxRecipe Temperature = new() { RcpId = "0001002A", Snifit = "9", JsonData = "{\"min\":\"FE0C\"}" };

    [Fact]
    public async Task WithALicenceFileTheConnectionCheckStartedAgainFindsTheComboxAndItsDatabasePassword()
    {
        using var combox = new ComboxDeviceFixture();
        using var client = combox.CreateClient();
        // Completed by the first status change that shows the Combox connected. It uses
        // TrySetResult because PropertyChanged can fire again after that, and a second SetResult
        // would throw.
        var connected = new TaskCompletionSource();
        client.ConnectionStatus.PropertyChanged += (_, _) =>
        {
            if (client.ConnectionStatus.IsComboxConnected)
            {
                connected.TrySetResult();
            }
        };

        // The client starts its periodical check by itself. This waits, 10 s at most, until the
        // check reports Running, so the start call below meets a check that is already running.
        await AppHost.Until(() => client.PeriodicalConnectionCheckStatus == ComboxPeriodicalConnectionCheckStatus.Running);
        client.StartPeriodicalConnectionCheck(); // the running check goes on
        client.Configuration.SetLicenceFile(new byte[] { 1, 2, 3 });

        // WaitAsync makes a connection that never comes fail with a TimeoutException after 10 s
        // instead of hanging the test.
        await connected.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.True(client.ConnectionStatus.IsEndDeviceConnected);
        // The device's Files hold the bytes that the client uploaded, under the name license_file.
        Assert.Equal(new byte[] { 1, 2, 3 }, combox.Device.Files["license_file"]);
        Assert.Equal(ComboxDeviceFixture.DatabasePassword, await client.GetDatabasePassword());
        Assert.Equal("1.0", (await client.GetComboxFirmwareVersion()).ToString());
    }

    [Fact]
    public async Task ARecipeValueIsSetAndReadBackAndAFaultComesBackAsItsErrorType()
    {
        using var combox = new ComboxDeviceFixture();
        using var client = combox.CreateClient();

        // Under rule 9, -5.0 becomes -50 tenths, which the device stores as the 32-bit two's
        // complement FFFFFFCE. The maximum 3276.7 is the short's top value, 32767 tenths.
        Assert.True(await client.SetValueByRecipe(Temperature, -5.0));
        var (value, error) = await client.GetValueByRecipe<ComboxValue>(Temperature);

        Assert.Null(error);
        Assert.Equal((-5.0, -50.0, 3276.7, ComboxValueTypeUnit.Counts), (value.Value, value.Minimum, value.Maximum, value.Unit));
        Assert.Equal("FFFFFFCE", combox.Device.Values[Temperature.RcpId]);

        // An id that the device does not know comes back as a null value paired with UnknowId, not
        // as an exception.
        var unknown = new ComboxRecipe { RcpId = "0001002B", Snifit = "9", JsonData = "{}" };
        Assert.Equal((null, ErrorType.UnknowId), await client.GetValueByRecipe<ComboxValue>(unknown));
    }

    [Fact]
    public async Task AComboxFirmwareUploadIsFollowedToTheEndOfTheUpdate()
    {
        using var combox = new ComboxDeviceFixture();
        using var client = combox.CreateClient();
        var updater = client.CreateComboxFirmwareUpdater();

        // The upload, the button wait and the start follow one another in this order. The uploaded
        // bytes then appear under ST_FW_file.
        await updater.UploadAndVerifyFirmwareFile(new byte[] { 0xF0, 0x0D });
        await updater.WaitForButtonPress();
        await updater.StartUpdate();

        Assert.Equal(new byte[] { 0xF0, 0x0D }, combox.Device.Files["ST_FW_file"]);
        Assert.True((await updater.GetLastUpdateStatus()).Success);
    }

    [Fact]
    public async Task AnEndDeviceFirmwareUploadIsFollowedThroughItsFlashingProgress()
    {
        using var combox = new ComboxDeviceFixture();
        using var client = combox.CreateClient();
        var updater = client.CreateEndDeviceFirmwareUpdater();
        var progress = new List<int>();
        // Collects each progress value the updater raises; the assertion below expects exactly 50
        // and then 100.
        updater.EndDeviceFirmwareUpdateProgressChanged += (_, e) => progress.Add(e.Progress);

        await updater.UploadAndVerifyFirmwareFile(new byte[] { 0xED });
        await updater.WaitForButtonPress();
        await updater.StartUpdate();
        await updater.FlashingIsProceeding();

        Assert.Equal(new[] { 50, 100 }, progress);
        Assert.True((await updater.GetLastUpdateStatus()).Success);
    }

    [Fact]
    public async Task DataLoggingStartsPausesStopsAndItsCsvDownloads()
    {
        using var combox = new ComboxDeviceFixture();
        using var client = combox.CreateClient();
        // The same parameters go to every logging call, and the status read back echoes their
        // DatabaseVersion, 7.
        var parameters = new DataLoggingParameters { DatabaseVersion = 7, DatabaseConfiguration = 1, ApplicationVersion = 2, BoilerBrandId = 3, BoilerTypeId = 4 };
        // Sets a known value before logging starts, so the logged row can be checked against 21.5.
        Assert.True(await client.SetValueByRecipe(Temperature, 21.5));

        Assert.Equal(ControlLoggingStatus.On, await client.StartDataLogging(new[] { Temperature }, parameters));
        Assert.True((await client.GetComboxStatus()).IsDataLoggingInProgress);
        Assert.Equal(ControlLoggingStatus.Paused, await client.PauseDataLogging(parameters));
        var status = await client.GetDataLoggingStatus(parameters);
        Assert.Equal((DataLoggingOperationStatus.Paused, 7), (status.CurrentStatus, status.DataLoggingParameters.DatabaseVersion));
        Assert.Equal(ControlLoggingStatus.Off, await client.StopDataLogging(parameters));
        Assert.False((await client.GetComboxStatus()).IsDataLoggingInProgress);

        // The log is CSV: a header of time and each logged recipe id, then rows whose recipe
        // column holds the raw value in hex. For 21.5 under rule 9, that raw value is 215 tenths.
        using var csv = new StreamReader(await client.ReadDataLoggingLogAsStream());
        Assert.Equal("time,0001002A", csv.ReadLine());
        string[] row = csv.ReadLine().Split(',');
        Assert.Equal(21.5, new ComboxRepiceParser().GetRealValue(Temperature, row[1]));
        // RcpPid 0x1002A is the number that the RcpId 0001002A spells in hex. The raw column,
        // parsed as hex, must convert to 21.5 through ComboxValueConverter just as it does through
        // the parser.
        var logged = new LoggedComboxValue { RcpPid = 0x1002A, Value = int.Parse(row[1], NumberStyles.HexNumber) };
        Assert.Equal(21.5, new ComboxValueConverter().ToComboxValues(new[] { logged }, new[] { Temperature }).Single().Value);
    }
}
