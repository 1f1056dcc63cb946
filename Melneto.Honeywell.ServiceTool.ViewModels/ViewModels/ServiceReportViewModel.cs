/*
 * Drives the screen for one service report. Prepare stores the report id and Initialize loads the
 * report overview. Each OnResume reloads that overview and rebuilds the list of logged operations
 * as cells, which the user can open, delete one by one or delete in multi-select mode. Other
 * commands edit the boiler owner data, open the boiler's manual, or finish the report. Finishing
 * either marks the report done at once, or first reads a parameter snapshot, runtime error lists
 * and boiler history from the connected end device and stores them with the report. Both paths
 * then render a PDF, offer to mail it and close the screen. Nearly every member reads
 * _serviceReportOverview, so Initialize must have loaded it before commands or OnResume run.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.OperationCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProductAction = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using ProductParameter = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Parameter;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    /// <summary>
    /// Implementing IMvxViewModel&lt;Parameter&gt; makes MvvmCross hand the navigation Parameter to
    /// Prepare before it awaits Initialize, which is the order the report loading below depends on.
    /// </summary>
    public class ServiceReportViewModel : DomainViewModelBase, IMultiSelectViewModel, IMvxViewModel<ServiceReportViewModel.Parameter>
    {
        /// <summary>
        /// Navigation payload. ServiceId keeps -1 unless the caller sets it, and Initialize rejects
        /// -1 with an ArgumentException, so every navigation to this screen must supply a real
        /// report id.
        /// </summary>
        public class Parameter
        {
            public int ServiceId { get; set; } = -1;
        }

        /// <summary>
        /// Limit for mailing: RenderPDF compares it with the size returned by GetUriSize or
        /// GetFileSize and refuses to open the email editor when the report is larger.
        /// </summary>
        private const long MailAttachmentMaxSize = 20971520L;

        /// <summary>
        /// Null means no manual is mapped for the boiler type; IsManualAvailable,
        /// IsEmptyButtonVisible and OpenManual all key off this value.
        /// </summary>
        private int? _manualId;
        private MvxAsyncCommand<OperationBaseCellModel> _deleteCommand;
        private MvxAsyncCommand<object> _discardCommand;
        private MvxAsyncCommand<object> _doneCommand;
        private MvxAsyncCommand _editCommand;
        private MvxAsyncCommand _openManualCommand;
        private MvxAsyncCommand<object> _addCommand;
        private MvxAsyncCommand _deleteSelectedCommand;
        private MvxAsyncCommand<BaseCellModel> _selectCommand;
        /// <summary>
        /// Loaded by Initialize and replaced on each resume by ReloadServiceReport;
        /// ReloadServiceReport, DoneCommand's can-execute check and most commands dereference it
        /// without a null check.
        /// </summary>
        private ServiceReportOverviewDBO _serviceReportOverview;
        private bool _multiSelectModeEnabled;
        private int _serviceId;
        private readonly IComboxClient _comboxClient;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IParametersSnapshotService _parametersSnapshotService;
        private readonly IPDFReportService _pdfReportService;
        private readonly IFileSystemService _fileSystemService;
        private readonly ICompressService _compressService;
        private readonly IRuntimeErrorService _runtimeErrorService;
        private readonly IParametersSetupService _parametersSetupService;
        private readonly IScopedStorageService _scopedStorageService;
        /// <summary>
        /// Shared between GenerateReport, its loading dialog's cancel callback and the snapshot and
        /// history reads, which all use its token. GenerateReport cancels the previous source and
        /// creates a new one on each run, so one cancel only affects the current save.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Builds a new dialog view model on every read from the current overview, so no state is
        /// kept between reads.
        /// </summary>
        public ServiceReportDialogViewModel Dialog => new ServiceReportDialogViewModel(_serviceReportOverview, DomainStorage);
        public IRuntimeErrorService RuntimeErrorService { get; }
        /// <summary>
        /// True only when the list has no cells and a manual is mapped; ManualId's setter and
        /// InitStructure raise its change notification because both inputs can change.
        /// </summary>
        public bool IsEmptyButtonVisible => IsCellsEmpty && IsManualAvailable;
        public bool IsCellsEmpty => Cells == null || Cells.Count < 1;
        public bool AnyItems => Cells.Any(x => x is OperationBaseCellModel);
        public bool MultiSelectModeEnabled
        {
            get => _multiSelectModeEnabled;
            set
            {
                // Runs only on a real change, so setting the same value neither notifies nor
                // touches the cells.
                if (_multiSelectModeEnabled != value)
                {
                    _multiSelectModeEnabled = value;
                    RaisePropertyChanged(() => MultiSelectModeEnabled);
                    foreach (OperationBaseCellModel item in Cells.Where(x => x is OperationBaseCellModel).Cast<OperationBaseCellModel>())
                    {
                        // Turning the mode off clears every selection (value false gives false),
                        // while turning it on keeps each cell's current Selected flag (true &&
                        // Selected gives Selected).
                        item.Selected = value && item.Selected;
                        item.MultiSelectEnabled = value;
                    }
                }
            }
        }
        public IMvxAsyncCommand DeleteSelectedCommand
        {
            get
            {
                // Each command is created on first read and cached, so bindings always get the
                // same instance.
                _deleteSelectedCommand = _deleteSelectedCommand ?? new MvxAsyncCommand(DeleteSelected);
                return _deleteSelectedCommand;
            }
        }
        /// <summary>
        /// Counts only selected operation cells; SelectItem raises its change notification after
        /// each toggle.
        /// </summary>
        public int NumberOfSelectItems => Cells.Where(x => x is OperationBaseCellModel).Cast<OperationBaseCellModel>().Count(x => x.Selected);
        public bool IsManualAvailable => ManualId != null;
        public int? ManualId
        {
            get => _manualId;
            private set
            {
                // Returning early on an unchanged value avoids raising the three notifications
                // below for nothing.
                if (_manualId == value)
                {
                    return;
                }

                _manualId = value;
                // IsManualAvailable and IsEmptyButtonVisible are derived from ManualId, so their
                // notifications are raised here as well.
                RaisePropertyChanged(() => IsManualAvailable);
                RaisePropertyChanged(() => IsEmptyButtonVisible);
                RaisePropertyChanged(() => ManualId);
            }
        }
        public IMvxAsyncCommand<OperationBaseCellModel> DeleteCommand
        {
            get
            {
                _deleteCommand = _deleteCommand ?? new MvxAsyncCommand<OperationBaseCellModel>(Delete);
                return _deleteCommand;
            }
        }
        public IMvxAsyncCommand<BaseCellModel> SelectCommand
        {
            get
            {
                _selectCommand = _selectCommand ?? new MvxAsyncCommand<BaseCellModel>(SelectItem);
                return _selectCommand;
            }
        }
        public IMvxAsyncCommand<object> AddCommand
        {
            get
            {
                _addCommand = _addCommand ?? new MvxAsyncCommand<object>(async (obj) =>
                {
                    // Opens the add dialog for the current boiler and report; the new operation
                    // shows up when OnResume rebuilds the list after the dialog closes.
                    await _navigationService.Navigate<ServiceReportDialogViewModel, ServiceReportDialogViewModel.Parameter>(new ServiceReportDialogViewModel.Parameter() { BoilerId = _serviceReportOverview.BoilerId, ServiceId = _serviceReportOverview.ServiceReportId });
                });
                return _addCommand;
            }
        }
        public IMvxAsyncCommand<object> DiscardCommand
        {
            get
            {
                _discardCommand = _discardCommand ?? new MvxAsyncCommand<object>(Discard);
                return _discardCommand;
            }
        }
        public IMvxAsyncCommand<object> DoneCommand
        {
            get
            {
                // The can-execute check disables Done for finished reports; GenerateReport checks
                // Finished again itself before doing anything.
                _doneCommand = _doneCommand ?? new MvxAsyncCommand<object>(GenerateReport, (obj) => !_serviceReportOverview.Finished);
                return _doneCommand;
            }
        }
        public IMvxAsyncCommand EditCommand
        {
            get
            {
                _editCommand = _editCommand ?? new MvxAsyncCommand(Edit);
                return _editCommand;
            }
        }
        public IMvxAsyncCommand OpenManualCommand
        {
            get
            {
                _openManualCommand = _openManualCommand ?? new MvxAsyncCommand(OpenManual);
                return _openManualCommand;
            }
        }

        /// <summary>
        /// Only stores the injected services. ManualId starts at 1, so the manual counts as
        /// available until Initialize replaces it with the mapped value, which may be null.
        /// </summary>
        public ServiceReportViewModel(IServiceToolDomainStorage domainStorage, IComboxClient comboxClient, IUserInteractionProvider userInteractionProvider, IParametersSnapshotService parametersSnapshotService, IPDFReportService pdfReportService, IFileSystemService fileSystemService, ICompressService compressService, IRuntimeErrorService runtimeErrorService, IParametersSetupService parametersSetupService, IScopedStorageService scopedStorageService) : base(domainStorage)
        {
            Title = GetLocalizedString("Title");
            _comboxClient = comboxClient;
            _userInteractionProvider = userInteractionProvider;
            _parametersSnapshotService = parametersSnapshotService;
            _fileSystemService = fileSystemService;
            _pdfReportService = pdfReportService;
            _compressService = compressService;
            _runtimeErrorService = runtimeErrorService;
            _parametersSetupService = parametersSetupService;
            _scopedStorageService = scopedStorageService;
            _cancellationTokenSource = new CancellationTokenSource();
            ManualId = 1;
        }
        /// <summary>
        /// Called by MvvmCross before Initialize; only records the id, and Initialize does the
        /// loading.
        /// </summary>
        public void Prepare(Parameter param)
        {
            _serviceId = param.ServiceId;
        }
        /// <summary>
        /// Loads the overview for the prepared id and throws ArgumentException when the id is still
        /// -1 or storage has no such report. It then sets the subtitle and looks up the manual for
        /// the boiler type. It also points the combox connection check at the recipe of the first
        /// end device's firmware-version parameter.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            if (_serviceId != -1)
            {
                _serviceReportOverview = DomainStorage.ServiceReports.GetServiceReportOveview(_serviceId);
                if (_serviceReportOverview == null)
                    throw new ArgumentException("Attribute '_serviceReport' cannot be null");
            }
            else
                throw new ArgumentException($"You shall not pass");
            SubTitle = _serviceReportOverview.BoilerName;
            ManualId = DomainStorage.ManualOperationMapping.GetManualId(0, _serviceReportOverview.BoilerTypeId);
            var endDevices = DomainStorage.Boilers.GetBoilerEndDevices(_serviceReportOverview.BoilerId);
            // The null-conditional chain gives null when the boiler has no end devices, and then
            // the recipe lookup below also yields null.
            var currentFirmwareId = endDevices?.FirstOrDefault()?.CurrentFirmwareVersionParameterId;
            // Writes into the combox client's shared configuration, so the chosen check recipe
            // stays in effect for other screens that use the same client.
            _comboxClient.Configuration.EndDeviceConnectionCheckRecipe = DomainStorage.ServiceReports.GetParameter(currentFirmwareId)?.ComRecipe?.ToComboxRecipe();
        }

        /// <summary>
        /// Because it is async void, the caller does not wait for it. A pending maintenance
        /// redirect is followed first. Then the overview is re-read and the list rebuilt, so
        /// changes made on other screens (added or deleted operations, Finished flag) appear here.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            NavigationRequests.OperationContextRequestBy2 operationContext = RedirectHelper.GetMaintenanceOperationContext();
            if (operationContext != null)
            {
                await _navigationService.Navigate<NavigationSectionViewModel, OperationContextRequestBy2>(operationContext);
            }
            ReloadServiceReport();
            await InitStructure();
        }
        /// <summary>
        /// Re-reads by the current overview's id, so it needs Initialize to have loaded an overview
        /// first.
        /// </summary>
        private void ReloadServiceReport()
        {
            _serviceReportOverview = DomainStorage.ServiceReports.GetServiceReportOveview(_serviceReportOverview.ServiceReportId);
        }
        /// <summary>
        /// Header or other non-operation cells are ignored. In multi-select mode a tap only toggles
        /// the cell's selection. Otherwise a loading dialog is shown and registered combox recipes
        /// are cleared. The app then navigates to the screen for the operation's type, falling back
        /// to the generic section screen, and closes the dialog once navigation returns.
        /// </summary>
        private async Task SelectItem(BaseCellModel cellModel)
        {
            if (cellModel is not OperationBaseCellModel operationCellModel)
            {
                return;
            }
            if (MultiSelectModeEnabled)
            {
                operationCellModel.Selected = !operationCellModel.Selected;
                await RaisePropertyChanged(() => NumberOfSelectItems);
            }
            else
            {
                IDialog dialog = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().LoadingDialogAsync();
                await _comboxClient.UnregisterRecipes();
                // The log's ServiceId and OperationId become ReportId and OperationTypeId of the
                // context passed to the target screen.
                OperationContextRequestBy2? operationContext = GetOperationContext(operationCellModel.OperationLogModel.ServiceId, operationCellModel.OperationLogModel.OperationId);
                switch (operationCellModel.OperationType)
                {
                    case OperationType.Check:
                        await _navigationService.Navigate<ConnectToBoilerInfoViewModel, OperationContextRequestBy2>(operationContext);
                        break;
                    case OperationType.Runtime:
                        await _navigationService.Navigate<RuntimeSectionViewModel, OperationContextRequestBy2>(operationContext);
                        break;
                    case OperationType.RepairVisit:
                        await _navigationService.Navigate<ManualRepairSectionViewModel, OperationContextRequestBy2>(operationContext);
                        break;
                    case OperationType.MBR:
                        await _navigationService.Navigate<MBRConnectInfoViewModel, OperationContextRequestBy2>(operationContext);
                        break;
                    default:
                        await _navigationService.Navigate<NavigationSectionViewModel, OperationContextRequestBy2>(operationContext);
                        break;
                }
                dialog.Close();
            }
        }
        /// <summary>
        /// Deletes straight from storage, then rebuilds the whole list from storage rather than
        /// removing the cell in place.
        /// </summary>
        private async Task Delete(OperationBaseCellModel model)
        {
            DomainStorage.ServiceReports.DeleteOperation(model.OperationLogModel.OperationLogId);
            await InitStructure();
        }
        private async Task DeleteSelected()
        {
            // Only storage changes inside the loop; Cells is not replaced until InitStructure runs
            // afterwards, so enumerating it while deleting works.
            foreach (OperationBaseCellModel model in Cells.Where(x => x is OperationBaseCellModel).Cast<OperationBaseCellModel>().Where(x => x.Selected))
            {
                DomainStorage.ServiceReports.DeleteOperation(model.OperationLogModel.OperationLogId);
            }
            await InitStructure();
        }
        private async Task Discard(object sender)
        {
        }
        /// <summary>
        /// Navigates to the owner edit screen for the report's boiler; edits show up after OnResume
        /// reloads the overview.
        /// </summary>
        private async Task Edit()
        {
            await _navigationService.Navigate<BoilerOwnerInfoEditViewModel, BoilerOwnerInfoEditViewModel.Parameter>(new BoilerOwnerInfoEditViewModel.Parameter { BoilerId = _serviceReportOverview.BoilerId });
        }
        /// <summary>
        /// Finishes the report after confirmation. Without scoped storage, write permission to
        /// external storage is required, and a refusal returns silently. Option 1 finishes at once.
        /// Option 0 first reads data from the end device, and only a run that ends uncancelled
        /// stores it and finishes the report. A dismissed dialog (null) changes nothing.
        /// </summary>
        private async Task GenerateReport(object obj)
        {
            if (_serviceReportOverview.Finished)
                return;

            if (!(Mvx.IoCProvider.Resolve<IScopedStorageService>().UseScopedStorage() || await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetWriteExternalStorage()))
                return;

            // Cancels a token that an earlier save may still hold, then makes a fresh source for
            // this run.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            // The item order matters: index 0 is "save data before finishing" and index 1 is
            // "finish", matching the checks below.
            int? selectedOption = await _userInteractionProvider.RadioButtonsDialogAsync(
                new List<RadioItem> { new(LocalizedStrings.GetString("SaveDataBeforeFinishReport")), new(LocalizedStrings.GetString("FinishReport")) },
                LocalizedStrings.GetString("Ok"),
                LocalizedStrings.GetString("Cancel"),
                LocalizedStrings.GetString("FinishConfirm"));

            if (selectedOption == null)
            {
                return;
            }

            if (selectedOption == 1) // finish
            {
                // The PDF name and the stored finish time come from the same UTC moment. No device
                // data is read here, so RenderPDF gets null snapshot, history and error lists.
                DateTime date = DateTime.UtcNow;
                var name = await _pdfReportService.GetPDFReportFileName(_serviceReportOverview.ServiceReportId, date);
                DomainStorage.ServiceReports.UpdateServiceReport(_serviceReportOverview.ServiceReportId, name, date, true);
                await RenderPDF(name);
                await _navigationService.Close(this);
            }
            else // save current progress and do not finish
            {
                // Declared null first so the cancel callback can refer to the dialog. The callback
                // cancels the shared token and closes the dialog; the code below checks the token
                // and stops.
                IUpdateLoadingDialog dialog = null;
                IProgressBatchListener listener;
                dialog = await _userInteractionProvider.LoadingWithCancelDialogAsync(LocalizedStrings.GetString("Cancel"), () =>
                {
                    _cancellationTokenSource.Cancel();
                    dialog?.Close();
                });
                dialog.Title = LocalizedStrings.GetString("SavingParametersTitle");
                listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
                // Each progress change rewrites the dialog title with the done count and the total
                // count in the SavingParametersProgress format.
                listener.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
                {
                    dialog.Title = string.Format(LocalizedStrings.GetString("SavingParametersProgress"), listener.Progress, listener.TotalCount);
                };
                try
                {
                    // Without an end device connection nothing is read or stored and the report
                    // stays unfinished.
                    if (!_comboxClient.ConnectionStatus.IsEndDeviceConnected)
                    {
                        dialog.Close();
                        await _userInteractionProvider.MessageAsync(LocalizedStrings.GetString("EndDeviceConnectionFailed"));
                        return;
                    }

                    List<ProductParameter> parameters = _serviceReportOverview.Parameters;
                    // Reads the current values of all parameters listed in the overview, reporting
                    // progress to the listener and stopping on the shared token.
                    var snapshot = await _parametersSnapshotService.TakeParametersSnapshot(parameters, listener, _cancellationTokenSource.Token, _serviceReportOverview.ServiceReportId);
                    // Sorts operations by their localized database text, using Name when that text
                    // is empty, so their order is stable for the user's language.
                    List<Operation> operations = DomainStorage.ServiceReports.GetAvailableOperations(_serviceReportOverview.BoilerTypeId)?.ToList().OrderBy(x => GetDatabaseLocalizedText(x.LocalizedStringKey) is var loc && !string.IsNullOrEmpty(loc) ? loc : x.Name).ToList();

                    var sections = new List<Section>();
                    var operationsList = new List<Operation>();
                    var boilerHistorySection = (Section)null;
                    var parametersData = new List<RuntimeErrorStatus>();
                    var boilerHistoryParameters = new List<ServiceReportBoilerHistoryParameter>();
                    // Collects the first section of every Runtime operation. The boiler history
                    // section comes only from the first CustomizeComBoxBoilerHistory operation,
                    // because the null check skips later ones. Other operation types are ignored.
                    foreach (var availableOperation in operations)
                    {
                        if (availableOperation.OperationType == OperationType.Runtime)
                        {
                            var op = DomainStorage.ServiceReports.GetOperationByIdWithChildren(availableOperation.Id);
                            sections.Add(op.Sections.FirstOrDefault());
                            operationsList.Add(op);
                        }
                        else if (availableOperation.OperationType == OperationType.CustomizeComBoxBoilerHistory && boilerHistorySection == null)
                        {
                            var op = DomainStorage.ServiceReports.GetOperationByIdWithChildren(availableOperation.Id);
                            boilerHistorySection = DomainStorage.ServiceReports.GetSection(op.Sections.FirstOrDefault().Id);
                        }
                    }
                    if (sections.Any())
                    {
                        foreach (var section in sections)
                        {
                            // FirstOrDefault above may have added null, and a section without Data
                            // has no recipes to read; both are skipped.
                            if (section?.Data == null)
                                continue;
                            var operation = section.Operation;
                            // Data is JSON in the shape of SectionData below; each HistoryRecipes
                            // entry becomes a pair of the error recipe and the duration recipe,
                            // both fetched by id.
                            var sectionData = JsonConvert.DeserializeObject<SectionData>(section.Data);
                            var recipes = sectionData?.HistoryRecipes.Select(x => new HistoryErrorRecipePair() { ErrorRecipe = DomainStorage.ServiceReports.GetComRecipeById(x.ErrorRecipeId), DurationRecipe = DomainStorage.ServiceReports.GetComRecipeById(x.DurationRecipeId) }).ToList();
                            // Once cancellation is requested every remaining section hits this
                            // continue, so the loop ends without more device reads.
                            if (_cancellationTokenSource.IsCancellationRequested)
                                continue;

                            // Clears recipes left registered by the previous step before the
                            // runtime error service registers its own.
                            await _comboxClient.UnregisterRecipes();

                            dialog.Title = LocalizedStrings.GetString("SavingHistoryTitle");

                            var operationContext = GetOperationContext(_serviceReportOverview.ServiceReportId, operation.Id);
                            var listenerHistory = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
                            listenerHistory.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
                            {
                                dialog.Title = string.Format(LocalizedStrings.GetString("SavingHistoryProgress"), listenerHistory.Progress, listenerHistory.TotalCount);
                            };

                            // Reads actual and history errors for this section from the device
                            // into the service's ActualErrorCells and HistoryCells, using the
                            // section's read recipe and history recipe pairs.
                            await _runtimeErrorService.Initialize(DomainStorage.ServiceReports.GetComRecipeById(sectionData?.ReadRecipeId), recipes, operationContext, listenerHistory);

                            var actualErrors = GetActualErrors(_runtimeErrorService.ActualErrorCells);
                            var historyErrors = GetHistoryErrors(_runtimeErrorService.HistoryCells);

                            // One RuntimeErrorStatus per Runtime operation, keyed by operation id,
                            // is kept for both the stored report and the PDF.
                            parametersData.Add(new RuntimeErrorStatus() { ActualErrors = actualErrors, HistoryErrors = historyErrors, OperationId = operation.Id });

                            // Stopping the service and emptying both collections means the next
                            // section starts with no errors left over from this one.
                            _runtimeErrorService.Cancel();
                            _runtimeErrorService.HistoryCells.RemoveAllItems();
                            _runtimeErrorService.ActualErrorCells.RemoveAllItems();
                        }
                    }
                    if (boilerHistorySection != null)
                    {
                        dialog.Title = LocalizedStrings.GetString("SavingBoilerHistoryTitle");
                        // Each action mapped to the history section stores JSON whose ParameterId
                        // names a parameter to read; these parameters form the boiler history
                        // snapshot.
                        IEnumerable<int> actions = boilerHistorySection.SectionActionMaps.Select(x => x.ActionId);
                        List<ProductAction> actionsList = DomainStorage.ServiceReports.GetActions(actions);
                        List<ProductParameter> historyParametersToRead = new();
                        foreach (var actionParam in actionsList)
                        {
                            var input = JsonConvert.DeserializeObject<ActionInputParameterCellModel.InputData>(actionParam.Data);
                            historyParametersToRead.Add(DomainStorage.ServiceReports.GetParameter(input.ParameterId));
                        }

                        var listenerBoilerHistory = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
                        listenerBoilerHistory.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
                        {
                            dialog.Title = string.Format(LocalizedStrings.GetString("SavingBoilerHistoryProgress"), listenerBoilerHistory.Progress, listenerBoilerHistory.TotalCount);
                        };

                        // When already cancelled the history read is skipped and
                        // boilerHistoryParameters stays empty; the check below then returns.
                        if (!_cancellationTokenSource.IsCancellationRequested)
                        {
                            var boilerHistorySnapshot = await _parametersSnapshotService.TakeParametersSnapshot(historyParametersToRead, listenerBoilerHistory, _cancellationTokenSource.Token, _serviceReportOverview.ServiceReportId);

                            boilerHistoryParameters = boilerHistorySnapshot.Select(p => new ServiceReportBoilerHistoryParameter(p)).ToList();
                        }
                    }
                    // A cancelled run returns here before anything is written, so the report stays
                    // unfinished; the finally block closes the dialog.
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    dialog.Close();
                    // The per-operation error lists are stamped with this report's id for storage,
                    // while the PDF below gets the unstamped parametersData.
                    var snapshotErrors = parametersData.Select(x => new ServiceReportRuntimeErrorStatus() { ActualErrors = x.ActualErrors, HistoryErrors = x.HistoryErrors, OperationId = x.OperationId, ServiceReportId = _serviceReportOverview.ServiceReportId }).ToList();
                    var date = DateTime.UtcNow;
                    var name = await _pdfReportService.GetPDFReportFileName(_serviceReportOverview.ServiceReportId, date);
                    // Stores finish name, date and flag together with the parameter snapshot,
                    // boiler history and error lists, so the saved report and the PDF are built
                    // from the same data.
                    DomainStorage.ServiceReports.UpdateServiceReport(_serviceReportOverview.ServiceReportId, name, date, true, snapshot, boilerHistoryParameters, snapshotErrors);
                    await RenderPDF(name, snapshot, boilerHistoryParameters, parametersData);
                    await _navigationService.Close(this);
                }
                catch (UIException ex)
                {
                    dialog.Close();
                    Logger.Logger.Log_Exception(ex);
                    await _userInteractionProvider.MessageAsync(ex.Message);
                }
                finally
                {
                    // Several paths above have already closed the dialog; any exception from this
                    // second Close is swallowed so it cannot replace the original outcome.
                    try
                    {
                        dialog.Close();
                    }
                    catch (Exception)
                    { }
                }
            }
        }
        /// <summary>
        /// Rebuilds the list from storage. All logged operations of the report go into one section
        /// titled with the ListOfOperation text, added only when non-empty. With no operations,
        /// SetCells gets an empty list, which makes IsCellsEmpty true and may show the manual
        /// button.
        /// </summary>
        private async Task InitStructure()
        {
            SubTitle = _serviceReportOverview.BoilerName;
            await RaisePropertyChanged(() => SubTitle);

            List<TitledCollection<BaseCellModel>> sections = new();

            if (_serviceReportOverview != null)
            {
                var operationsCollection = new ObservableCollection<BaseCellModel>();
                var operations = DomainStorage.ServiceReports.GetServiceReportList(_serviceReportOverview.ServiceReportId);
                foreach (ServiceReportListDBO dbo in operations)
                {
                    operationsCollection.Add(new OperationBaseCellModel(dbo, dbo.ServiceId));
                }
                if (operationsCollection.Any())
                    sections.Add(new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("ListOfOperation"), operationsCollection));
            }

            // Replaces the cells as a whole, so selection and multi-select flags on old cells are
            // dropped; the notifications below refresh the empty state bindings.
            SetCells(sections);

            await RaisePropertyChanged(() => IsCellsEmpty);
            await RaisePropertyChanged(() => IsEmptyButtonVisible);
        }
        /// <summary>
        /// Does nothing when no manual is mapped. The manual's localized path key is resolved to a
        /// blob key, and the file is read from DataRoot blob storage. The loading dialog closes in
        /// finally even when lookup or read throws. That exception then passes to the caller, and
        /// ShowPDF is not reached.
        /// </summary>
        private async Task OpenManual()
        {
            if (ManualId != null)
            {
                var userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
                var manual = Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ManualsFiles.GetManualFile((int)ManualId);
                var dialog = await userInteractionProvider.LoadingDialogAsync();
                byte[] content;
                try
                {
                    var manualFileBlobKey = Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>().GetLocalizedString(manual.PathLocalizedKey);
                    content = await Mvx.IoCProvider.Resolve<IBlobStoreService>().ReadAllBytes(BlobStorageMode.DataRoot, manualFileBlobKey);
                }
                finally
                {
                    dialog.Close();
                }
                await userInteractionProvider.ShowPDF(content);
            }
        }
        /// <summary>
        /// Callers have already stored the report as finished before this runs. When scoped storage
        /// is used and no document tree is available, only the PDF and mailing steps are skipped.
        /// The optional lists are null on the finish-only path.
        /// </summary>
        private async Task RenderPDF(string reportName, List<ServiceReportParameter>? snapshot = null, List<ServiceReportBoilerHistoryParameter>? boilerHistory = null, List<RuntimeErrorStatus>? errors = null)
        {
            if (_scopedStorageService.UseScopedStorage() && await _scopedStorageService.GetDocumentTree() == null)
            {
                return;
            }

            IDialog dialog = await _userInteractionProvider.LoadingDialogAsync();
            await _pdfReportService.CreatePDFReport(_serviceReportOverview.ServiceReportId, reportName, snapshot, boilerHistory, errors);
            dialog.Close();

            // Mailing is optional. On Yes the report is located by URI under scoped storage or by
            // path otherwise, and its size is checked before the email editor opens with the PDF
            // attached.
            if (await _userInteractionProvider.ConfirmAsync(String.Format(GetLocalizedString("SendPDFQuestion"), reportName), LocalizedStrings.GetString("Yes"), LocalizedStrings.GetString("No")))
            {
                // check the file isn't too large to be mailed
                if (_scopedStorageService.UseScopedStorage())
                {
                    var pdfReportUri = await _pdfReportService.GetPDFReportUri(reportName);
                    if (_fileSystemService.GetUriSize(pdfReportUri) > MailAttachmentMaxSize)
                    {
                        await _userInteractionProvider.MessageAsync(GetLocalizedString("FileTooLarge"));
                        return;
                    }
                    await _userInteractionProvider.ShowEmailEditorFromUri(string.Empty, pdfReportUri, "application/pdf");
                }
                else
                {
                    var pdfReportPath = await _pdfReportService.GetPDFReportPath(reportName);
                    if (_fileSystemService.GetFileSize(pdfReportPath) > MailAttachmentMaxSize)
                    {
                        await _userInteractionProvider.MessageAsync(GetLocalizedString("FileTooLarge"));
                        return;
                    }
                    await _userInteractionProvider.ShowEmailEditor(string.Empty, pdfReportPath, "application/pdf");
                }
            }
        }
        /// <summary>
        /// Boiler id and boiler type come from the current overview; SelectItem passes an operation
        /// log's OperationId as operationTypeId, GenerateReport passes an Operation's Id.
        /// </summary>
        private OperationContextRequestBy2 GetOperationContext(int reportId, int operationTypeId)
        {
            return new OperationContextRequestBy2
            {
                BoilerId = _serviceReportOverview.BoilerId,
                BoilerTypeId = _serviceReportOverview.BoilerTypeId,
                ReportId = reportId,
                OperationTypeId = operationTypeId
            };
        }
        /// <summary>
        /// Keeps only RuntimeErrorDetailItemCellModel items and marks them actual; a null
        /// collection yields an empty list, not null.
        /// </summary>
        private List<ServiceReportSimpleError> GetActualErrors(ObservableTitledCollection<BaseCellModel> actualErrorCells)
        {
            List<ServiceReportSimpleError> errors = new();
            if (actualErrorCells != null)
            {
                foreach (BaseCellModel item in actualErrorCells.Items)
                {
                    if (item is RuntimeErrorDetailItemCellModel)
                    {
                        errors.Add(new ServiceReportSimpleError()
                        {
                            ErrorCode = (item as RuntimeErrorDetailItemCellModel).ErrorCode,
                            ErrorName = (item as RuntimeErrorDetailItemCellModel).ErrorName,
                            IsActual = true
                        });
                    }
                }
            }
            return errors;
        }
        /// <summary>
        /// Keeps only RuntimeErrorHistoryItemCellModel items and marks them not actual. The code is
        /// the displayed code followed by the duration's hours in parentheses, formatted with the
        /// HoursParam text. The cast to long truncates, so a duration of 5.7 hours shows as 5.
        /// </summary>
        private List<ServiceReportSimpleError> GetHistoryErrors(ObservableTitledCollection<BaseCellModel> historyCells)
        {
            List<ServiceReportSimpleError> errors = new();
            if (historyCells != null)
            {
                foreach (BaseCellModel item in historyCells.Items)
                {
                    if (item is RuntimeErrorHistoryItemCellModel)
                    {
                        RuntimeErrorHistoryItemCellModel cellModel = (item as RuntimeErrorHistoryItemCellModel);
                        errors.Add(new ServiceReportSimpleError()
                        {
                            ErrorCode = $"{cellModel.ErrorData.DisplayedCode} ({string.Format(LocalizedStrings.GetString("HoursParam"), (long)cellModel.ErrorData.Duration.TotalHours)})".TrimEnd('\n'),
                            ErrorName = (item as RuntimeErrorHistoryItemCellModel).ErrorData.Name,
                            IsActual = false
                        });
                    }
                }
            }
            return errors;
        }
        /// <summary>
        /// Json.NET target for a Runtime section's Data; GenerateReport uses ReadRecipeId and
        /// HistoryRecipes, looking recipes up by these string ids.
        /// </summary>
        private class SectionData
        {
            public string? ReadRecipeId { get; set; }
            public string? ResetRecipeId { get; set; }
            public string? ResetValue { get; set; }
            public HistoryRecipeData[] HistoryRecipes { get; set; }
        }
        /// <summary>
        /// One history entry: the ids of the recipe that reads an error and of the recipe that
        /// reads its duration, resolved together into a HistoryErrorRecipePair.
        /// </summary>
        private class HistoryRecipeData
        {
            public string ErrorRecipeId { get; set; }
            public string DurationRecipeId { get; set; }
        }
    }
}
