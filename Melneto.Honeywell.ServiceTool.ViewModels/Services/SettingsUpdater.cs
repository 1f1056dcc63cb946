/*
 * Keeps the combox firmware fields of a settings view model current by polling about once per
 * second on a background task until cancelled. InitializeWithViewModel stores the view model,
 * creates a new cancellation source and starts the loop without awaiting it. A running flag turns
 * repeated calls into no-ops until Cancel clears it. Each cycle compares the version reported by
 * the combox with the latest stored firmware and sets the version text, the update text and the
 * update-available flag. When the combox reports no version, it shows a not-available text
 * instead.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services;

public class SettingsUpdater
{
    private SettingsViewModel _viewModel = null!;
    private CancellationTokenSource _cancellationTokenSource = null!;
    private readonly IServiceToolDomainStorage _domainStorage;
    private readonly IComboxClient _comboxClient;

    private bool _initializationIsRunning;

    public SettingsUpdater(IServiceToolDomainStorage domainStorage, IComboxClient comboxClient)
    {
        _domainStorage = domainStorage;
        _comboxClient = comboxClient;
    }
    public async Task InitializeWithViewModel(SettingsViewModel viewModel)
    {
        if (_initializationIsRunning)
        {
            return;
        }

        _cancellationTokenSource = new CancellationTokenSource();
        _initializationIsRunning = true;

        Logger.Logger.Log_FunctionStart();
        _viewModel = viewModel;
        try
        {
            // The task is discarded: the loop runs on the thread pool and ends when cancellation
            // is requested, either at the loop check or when Task.Delay throws on cancel.
            _ = Task.Run(async () =>
            {
                int count = 0;
                while (!_cancellationTokenSource.IsCancellationRequested)
                {
                    Logger.Logger.Log_Action(this, $"Starting cycle: {count}", null);
                    try
                    {
                        // Errors from Refresh are logged and the loop continues, so one failed
                        // read does not stop the polling.
                        await Refresh();
                    }
                    catch (Exception e)
                    {
                        Logger.Logger.Log_Exception(e);
                    }
                    await Task.Delay(1000, _cancellationTokenSource.Token);
                    Logger.Logger.Log_Action(this, $"Ending cycle: {count}", null);
                    count++;
                }
            }, _cancellationTokenSource.Token);
        }
        catch (TaskCanceledException)
        {
            Logger.Logger.Log_Action(this,"InitializeWithViewModel CANCELED", null);
            _initializationIsRunning = false;
        }
    }

    public async Task Cancel()
    {
        // The null-conditional covers a Cancel before any initialization, when the source is still
        // null.
        await Task.Run(() => _cancellationTokenSource?.Cancel());

        _initializationIsRunning = false;
    }
    private async Task Refresh()
    {
        var latestFirmware = _domainStorage.ComboxFirmwares.GetLatestComboxFirmware();
        FirmwareVersion? comboxFirmwareVersion = await _comboxClient.GetComboxFirmwareVersion(CancellationToken.None);
        if (comboxFirmwareVersion is not null)
        {
            FirmwareVersion availableVersion = latestFirmware.FirmwareVersion;
            _viewModel.ComboxFirmwareVersionText = comboxFirmwareVersion.ToString();
            _viewModel.ComboxFirmwareUpdateText = String.Format(LocalizedStrings.GetString("FirmwareUpdateAvailableParam"), availableVersion);
            // The update text is set whether or not an update exists; only this flag, true when
            // the stored version is greater, tells the view which case applies.
            _viewModel.ComboxFirmwareUpdateAvailable = comboxFirmwareVersion is not null && availableVersion > comboxFirmwareVersion;
        }
        else
        {
            _viewModel.ComboxFirmwareVersionText = LocalizedStrings.GetString("NotAvailable");
            _viewModel.ComboxFirmwareUpdateAvailable = false;
        }
    }
}
