/*
 * Runs a data-logging screen for one report section. It lists the parameters selected for the
 * section's operation log, starts logging on the connected device, stops it and reads the log into
 * a local file, and opens the parameter editor or log detail pages. The constructor resolves
 * services and builds the logging parameters. OnResume subscribes to the logging service's events,
 * initializes it, loads the cells and initializes the parameters setup service; OnPause cancels
 * all of these and unsubscribes. One CancellationTokenSource, recreated on each resume, is shared
 * by start, stop and download calls, so pausing aborts whichever is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using DataLoggingStatus = Melneto.Honeywell.ServiceTool.ViewModels.Services.DataLoggingStatus;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging
{
    /// <summary>
    /// Section view model whose two availability flags are recomputed by RefreshConnectionStatus
    /// whenever the connection model changes or the cells or logging status change.
    /// </summary>
    public class DataLoggingMainViewModel : SectionViewModel, IComboxConnectionWatcher
    {
        #region Properties

        /// <summary>
        /// Only closes the parent navigation section; it makes no call on the logging service.
        /// </summary>
        public IMvxAsyncCommand KeepLoggingCommand => _keepLoggingCommand ?? (_keepLoggingCommand = new MvxAsyncCommand(async () =>
        {
            await _parrentViewModel.CloseSelf();
        }));

        public IMvxAsyncCommand DownloadLogCommand =>
            _downloadLogCommand ?? (_downloadLogCommand = new MvxAsyncCommand(ReadDataLog));

        /// <summary>
        /// Opens the parameter list in data-logging mode for this operation log.
        /// </summary>
        public IMvxAsyncCommand EditParametersCommand => _editParametersCommand ?? (_editParametersCommand = new MvxAsyncCommand(async () =>
        {
            // The action ids collected by PrepareData travel as a JSON string; if PrepareData got
            // a null section the list is null and is sent as "null". _operationLogId is set only
            // by LoadData.
            var parameter = new DataLoggingParametersListViewModel.Parameter()
            {
                ParametersActionIds = JsonConvert.SerializeObject(_parametersActionIds),
                OperationLogId = _operationLogId,
                PageType = DataLoggingParametersListViewModel.ListPageType.DataLogging
            };

            await _navigationService.Navigate<DataLoggingParametersListViewModel, DataLoggingParametersListViewModel.Parameter>(parameter);
        }));

        public IMvxAsyncCommand LogDetailCommand => _logDetailCommand ?? (_logDetailCommand = new MvxAsyncCommand(async () =>
        {
            // Dereferences LogFileForCurrentReport for path, creation time and size, so it may
            // only run once a log file exists for the report.
            var parameter = new DataLoggingLogDetailViewModel.Parameter()
            {
                CsvLogFilePath = DataloggingService.LogFileForCurrentReport.Path,
                Created = DataloggingService.LogFileForCurrentReport.DataCreated,
                Size = DataloggingService.LogFileForCurrentReport.Size,
                OperationLogId = _operationLogId,
                Context = OperationContext2
            };

            await _navigationService.Navigate<DataLoggingLogDetailViewModel, DataLoggingLogDetailViewModel.Parameter>(parameter);
        }));

        public IMvxAsyncCommand SwitchSelectCommand => _switchSelectCommand ?? (_switchSelectCommand = new MvxAsyncCommand(DataLoggingSwitchValueChange));

        public IDataLoggingService DataloggingService { get; }

        /// <summary>
        /// Backing field, written only through the property below.
        /// </summary>
        private bool _comboxConnectedAndParametersAvailable;

        /// <summary>
        /// True when the device is connected and at least one parameter cell is shown; set by
        /// RefreshConnectionStatus and raises a change only when the value differs.
        /// </summary>
        public bool ComboxConnectedAndParametersAvailable
        {
            get => _comboxConnectedAndParametersAvailable;
            set
            {
                if (_comboxConnectedAndParametersAvailable == value)
                    return;
                _comboxConnectedAndParametersAvailable = value;
                RaisePropertyChanged(() => ComboxConnectedAndParametersAvailable);
            }
        }

        private bool _actionsAreAvailable;

        /// <summary>
        /// True when cells exist and there is either a stored log file or logging is running; same
        /// change-only notification as above.
        /// </summary>
        public bool ActionsAreAvailable
        {
            get => _actionsAreAvailable;
            set
            {
                if (_actionsAreAvailable == value)
                    return;
                _actionsAreAvailable = value;
                RaisePropertyChanged(() => ActionsAreAvailable);
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Builds the logging parameters before the device configuration is read, so they carry a
        /// database configuration of 0 until LoadData rebuilds them.
        /// </summary>
        public DataLoggingMainViewModel(NavigationSectionViewModel parrentViewModel, Section section, SectionLog sectionLog, OperationContextRequestBy2 context)
            : base(section, sectionLog, context, true)
        {
            _parrentViewModel = parrentViewModel;
            _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();
            _comboxClient = Mvx.IoCProvider.Resolve<IComboxClient>();
            _userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
            DataloggingService = Mvx.IoCProvider.Resolve<IDataLoggingService>();
            _loggingParameters = GenerateInputParams(OperationContext2.ReportId);
            _cancellationTokenSource = new CancellationTokenSource();
            Title = GetLocalizedString("Title");
            // Any change on the connection model re-derives both availability flags.
            ConnectionStatusModel.PropertyChanged += (sender, e) =>
            {
                RefreshConnectionStatus();
            };
            PrepareData(section, sectionLog);
        }

        #endregion Constructor

        #region MvxViewModel override

        /// <summary>
        /// Shows a blocking dialog only when the device link is up but the general connection is
        /// not. Any exception in the setup steps closes that dialog early and is shown as a
        /// message; the dialog variable is cleared so it is not closed a second time.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            Providers.IDialog dialog = null;
            if (ConnectionStatusModel.IsComboxConnected && !ConnectionStatusModel.IsConnected)
            {
                dialog = await _userInteractionProvider.LoadingDialogAsync();
            }
            try
            {
            // A new token source is needed because OnPause cancelled the previous one.
            _cancellationTokenSource = new CancellationTokenSource();
            // Handlers attached here are removed in OnPause; each resume must be paired with a
            // pause or handlers stack up.
            DataloggingService.OtherDataLoggingDetected += DataloggingService_OtherDataLoggingDetected;
            // Initializes with the parameters held so far; LoadData may initialize again with the
            // configuration just read from the device.
            DataloggingService.InitWithDLParameters(_loggingParameters, OperationContext2);
            DataloggingService.ProgressChanged += DataloggingService_ProgressChanged;
            await LoadData();
            await _parametersSetupService.InitializeWithSection(this);
            await RaisePropertyChanged(() => Cells);
            }
            catch (Exception ex)
            {
                dialog?.Close();
                dialog = null;
                await _userInteractionProvider.MessageAsync(ex.Message);
            }
            if (dialog != null)
            {
                dialog.Close();
            }
        }

        /// <summary>
        /// Writes the progress value into the localized title of the download dialog, posted to the
        /// main thread; ignored when no dialog has been opened by ShowDialog.
        /// </summary>
        private void DataloggingService_ProgressChanged(object sender, int e)
        {
            if (_loadingDialog != null)
            {
                InvokeOnMainThread(() =>
                {
                    _loadingDialog.Title = string.Format(LocalizedStrings.GetString("DataLoggingMainViewModel.ParsingLog"), e);
                });
            }
        }

        /// <summary>
        /// Asks whether to continue when the service reports logging started elsewhere; declining
        /// closes this view model, accepting leaves it open.
        /// </summary>
        private async void DataloggingService_OtherDataLoggingDetected(object sender, EventArgs e)
        {
            var isOk = await _userInteractionProvider.ConfirmAsync(LocalizedStrings.GetString("DataLoggingMainViewModel.InvalidLoggingIdMessage"),
                LocalizedStrings.GetString("DataLoggingMainViewModel.InvalidLoggingIdContinue"),
                LocalizedStrings.GetString("Cancel"));
            if (!isOk)
            {
                await Close();
            }
        }

        /// <summary>
        /// Cancels the setup service, the logging service and the shared token so downloads or
        /// starts in flight stop, then detaches the handlers added in OnResume.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            _parametersSetupService.Cancel();
            DataloggingService.Cancel();
            _cancellationTokenSource.Cancel();
            DataloggingService.OtherDataLoggingDetected -= DataloggingService_OtherDataLoggingDetected;
            DataloggingService.ProgressChanged -= DataloggingService_ProgressChanged;
        }

        /// <summary>
        /// Keeps only ids of actions that storage returns for the section's action map; a null
        /// section leaves the list unchanged.
        /// </summary>
        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            if (section == null)
            {
                return;
            }

            var actionIds = section.SectionActionMaps.Select(x => x.ActionId);
            var actions = DomainStorage.ServiceReports.GetActions(actionIds);
            _parametersActionIds = actions.Select(x => x.Id).ToList();
        }

        #endregion MvxViewModel override

        #region API calls

        /// <summary>
        /// Resolves the operation log for the report and operation type, refreshes the logging
        /// parameters from the device, then rebuilds the cell list.
        /// </summary>
        private async Task LoadData()
        {
            _operationLogId = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId).Id;
            var configurationResult = await _comboxClient.GetDatabaseConfiguration();
            // If the device returns no result or no database configuration, the previous
            // configuration and parameters stay in use.
            if (configurationResult != null)
            {
                if (configurationResult.DatabaseConfiguration != null)
                {
                    _dbConfiguration = configurationResult.DatabaseConfiguration.Value;
                    _loggingParameters = GenerateInputParams(OperationContext2.ReportId);
                    DataloggingService.InitWithDLParameters(_loggingParameters, OperationContext2);
                }
            }
            var categoryGroup = new ObservableTitledCollection<BaseCellModel>();
            _currentParameters = DomainStorage.DataLoggings.GetSelectedParameters(_operationLogId);
            // A parameter becomes a cell only when its action has non-empty Data; a null entry is
            // skipped through the null-conditional.
            foreach (var x in _currentParameters)
            {
                if (!string.IsNullOrEmpty(x?.Action.Data))
                {
                    categoryGroup.Items.Add(new DataLoggingSelectedParamCellModel(x.Action, DomainStorage));
                }
            }

            SetCells(categoryGroup);
            // Runs after SetCells so the flags count the new cells.
            RefreshConnectionStatus();
        }

        #endregion API calls

        /// <summary>
        /// Example: device connected, three cells, no log file and status Idle gives
        /// ComboxConnectedAndParametersAvailable true and ActionsAreAvailable false.
        /// </summary>
        private void RefreshConnectionStatus()
        {
            ComboxConnectedAndParametersAvailable = ConnectionStatusModel.IsComboxConnected && Cells.Any();
            ActionsAreAvailable = Cells.Any() && (DataloggingService.LogFileForCurrentReport != null || DataloggingService.Status == DataLoggingStatus.Logging);
        }

        /// <summary>
        /// The setup service is cancelled before the download and reinitialized afterwards whether
        /// or not the read failed.
        /// </summary>
        private async Task ReadDataLog()
        {
            try
            {
                _parametersSetupService.Cancel();
                await ShowDialog();
                // The two-second delay runs alongside the read, so the progress dialog stays up at
                // least that long even for a fast read.
                var dialogUpdater = Task.Delay(2000);
                var logReader = DataloggingService.ReadLogToLocalFile(_currentParameters, _cancellationTokenSource.Token);

                await Task.WhenAll(dialogUpdater, logReader);
            }
            catch (Exception)
            {
                await _userInteractionProvider.MessageAsync(GetLocalizedString("UnableToDownloadDataLog"));
            }
            CloseDialog();
            await _parametersSetupService.InitializeWithSection(this);
        }

        /// <summary>
        /// Handles the logging switch: confirms overwriting an existing log and continuing over
        /// another logging session, then starts or stops logging according to the service status.
        /// </summary>
        private async Task DataLoggingSwitchValueChange()
        {
            // Starting anew when a log file exists and logging is inactive replaces that log, so
            // the user must confirm first.
            if (!DataloggingService.LoggingActive && DataloggingService.LogFileForCurrentReport != null)
            {
                var deleteLogOk = await _userInteractionProvider.ConfirmAsync(LocalizedStrings.GetString("PreviousLogsOverwrittenMessage"),
                    LocalizedStrings.GetString("Overwrite"), LocalizedStrings.GetString("Cancel"));
                if (!deleteLogOk)
                {
                    return;
                }
            }
            // Another logging session was detected; continuing forces it to stop before this one
            // starts.
            if (DataloggingService.Status == DataLoggingStatus.InvalidLoggingId)
            {
                var isOk = await _userInteractionProvider.ConfirmAsync(LocalizedStrings.GetString("DataLoggingMainViewModel.InvalidLoggingIdMessage"),
                    LocalizedStrings.GetString("DataLoggingMainViewModel.InvalidLoggingIdContinue"),
                    LocalizedStrings.GetString("Cancel"));
                if (!isOk)
                {
                    return;
                }
            }

            // This blocking dialog covers the whole switch and is closed in the finally block even
            // when Start throws.
            var blockScreen = await _userInteractionProvider.LoadingDialogAsync();
            try
            {
            // Idle or InvalidLoggingId starts logging, Logging stops it and reads the log; any
            // other status only refreshes the flags.
            if (DataloggingService.Status == DataLoggingStatus.Idle || DataloggingService.Status == DataLoggingStatus.InvalidLoggingId)
            {
                if (DataloggingService.Status == DataLoggingStatus.InvalidLoggingId)
                {
                    await DataloggingService.ForceStop(_cancellationTokenSource.Token);
                }
                // Copies each selected parameter's recipe into a device recipe object; the
                // sequence is evaluated when Start enumerates it.
                var comboxRecipes = _currentParameters.Select(x => x.Parameter.ComRecipe).Select(x => new ComboxRecipe()
                {
                    JsonData = x.JsonData,
                    RcpId = x.RcpId,
                    Snifit = x.Snifit
                });
                await DataloggingService.Start(comboxRecipes, _cancellationTokenSource.Token);
            }
            else if (DataloggingService.Status == DataLoggingStatus.Logging)
            {
                try
                {
                    _parametersSetupService.Cancel();
                    await ShowDialog();
                    // The operation log is marked finished only when pausing and reading the log
                    // succeed; on failure it stays unfinished.
                    await DataloggingService.PauseAndReadLog(_currentParameters, _cancellationTokenSource.Token);

                    var operationLog = DomainStorage.ServiceReports.GetOperationLog(_operationLogId);
                    operationLog.Finished = true;
                    DomainStorage.ServiceReports.InsertOrUpdateOperationLog(operationLog);
                }
                catch (Exception)
                {
                    await _userInteractionProvider.MessageAsync(GetLocalizedString("UnableToDownloadDataLog"));
                }
                CloseDialog();
                await _parametersSetupService.InitializeWithSection(this);
            }
            // Skipped if Start or ForceStop throws, since those errors leave the try unhandled.
            RefreshConnectionStatus();
            }
            finally
            {
                blockScreen.Close();
            }
        }

        /// <summary>
        /// Assembles the service's input from the build number, the boiler's type and brand, the
        /// last device database configuration, and the given report id as DatabaseVersion.
        /// </summary>
        private DataLoggingParameters GenerateInputParams(int reportId)
        {
            var packageInfoService = Mvx.IoCProvider.Resolve<IPackageInfoService>();
            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);
            return new DataLoggingParameters()
            {
                ApplicationVersion = packageInfoService.GetBuildNumber(),
                BoilerTypeId = boiler.BoilerTypeId,
                BoilerBrandId = boiler.BoilerType.BoilerBrandId,
                DatabaseConfiguration = _dbConfiguration,
                DatabaseVersion = reportId
            };
        }

        /// <summary>
        /// Closes any earlier progress dialog first so only one is open; ProgressChanged then
        /// rewrites its title.
        /// </summary>
        private async Task ShowDialog()
        {
            CloseDialog();
            _loadingDialog = await _userInteractionProvider.UpdateProgressDialogAsync();
            _loadingDialog.Title = LocalizedStrings.GetString("DataLoggingMainViewModel.DownloadingLog");
            _loadingDialog.Text = LocalizedStrings.GetString("DataLoggingMainViewModel.DownloadingLogSubtitle");
            _loadingDialog.SubTitle = "";
        }

        /// <summary>
        /// Leaves the field assigned; the next ShowDialog replaces it.
        /// </summary>
        private void CloseDialog()
        {
            if (_loadingDialog != null)
            {
                _loadingDialog.Close();
            }
        }

        #region Fields

        private readonly NavigationSectionViewModel _parrentViewModel;
        private readonly IParametersSetupService _parametersSetupService;
        private readonly IComboxClient _comboxClient;
        private readonly IUserInteractionProvider _userInteractionProvider;
        /// <summary>
        /// Rebuilt in LoadData once the device configuration is known.
        /// </summary>
        private DataLoggingParameters _loggingParameters;
        private int _operationLogId;
        /// <summary>
        /// 0 until the device returns a database configuration.
        /// </summary>
        private int _dbConfiguration;
        private IList<int> _parametersActionIds;
        /// <summary>
        /// Null until LoadData runs; the switch and download commands read it.
        /// </summary>
        private IList<DataLoggingSelectedParameter> _currentParameters;
        /// <summary>
        /// Shared by start, force stop and log reads; cancelled in OnPause and replaced in
        /// OnResume.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Progress dialog for log downloads, updated by ProgressChanged.
        /// </summary>
        private IUpdateTextLoadingDialog _loadingDialog;

        #endregion Fields

        #region Private ICommand

        private IMvxAsyncCommand _keepLoggingCommand;
        private IMvxAsyncCommand _downloadLogCommand;
        private IMvxAsyncCommand _editParametersCommand;
        private IMvxAsyncCommand _logDetailCommand;
        private IMvxAsyncCommand _switchSelectCommand;

        #endregion Private ICommand
    }
}
