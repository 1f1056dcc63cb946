/*
 * Drives a maintenance screen that groups boiler parameters into child sub-sections, shows the
 * cells of the selected one, and writes values to the connected device through
 * IParametersSetupService. PrepareData builds the sub-section view models on a background task and
 * then releases a semaphore, which OnResume waits on before loading the current section. Section
 * switches go through ProcessCurrentIndexChanged, single-cell edits and resets go through
 * SetValueOnCell, and reset-all uses ResetAllCellsFromParameters. Single-cell writes are kept in
 * taskList, so a later section switch or reset-all waits for them first. After a write the other
 * sub-sections are flagged as not up to date, and reset-all uses that flag to decide which
 * sections to reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;

public class  MaintenanceParametersSectionViewModel : SectionViewModel, IComboxConnectionWatcher, IOnlineOperation, INotifyPropertyChanged
{
    #region PRIVATE_ATTRIBUTES

    private SectionViewModel _currentSectionViewModel;
    private IList<SectionViewModel> _sections;
    private int _selectedIndex;
    /// <summary>
    /// Copy of the current sub-section's SelectedType. The reset helpers read it to decide whether
    /// a value comes from the commissioning report, the last finished report, or the cell's
    /// default.
    /// </summary>
    private ParameterSectionType _selectedType;
    private IMvxCommand<BaseCellModel> _resetCommand;
    /// <summary>
    /// Set while ResetAll runs, so a second invocation returns at once instead of starting an
    /// overlapping reset.
    /// </summary>
    private bool isExecutingCommand;
    /// <summary>
    /// Starts with zero permits and allows at most one. PrepareData releases it once Sections is
    /// assigned, and OnResume takes the permit and returns it at once. OnResume therefore cannot
    /// reach the section load before the sections exist, and every later resume still finds the
    /// permit available.
    /// </summary>
    private SemaphoreSlim semaphoreObject = new SemaphoreSlim(0, 1);
    private Task readTask;
    private readonly IUserInteractionProvider _userInteractionProvider;
    private readonly IParametersSetupService _parametersSetupService;
    /// <summary>
    /// Pending single-cell writes started by OnReset and OnSelect. FinishWriteOperations waits on
    /// them and StopComboxCommunication replaces the list.
    /// </summary>
    private List<Task> taskList;

    #endregion

    #region PUBLIC_ATTRIBUTES

    public IMvxCommand<SectionViewModel>? SectionSelectedCommand { get; }

    /// <summary>
    /// Position in Sections, not a ParameterSectionType value. PrepareData skips children without
    /// cells, so the index and the type can differ. A non-negative new value switches the displayed
    /// section; a negative value is stored and raised but loads nothing.
    /// </summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex == value)
            {
                return;
            }

            _selectedIndex = value;

            RaisePropertyChanged(() => SelectedIndex);

            if (_selectedIndex >= 0)
            {
                SelectedIndex = _selectedIndex;
                OnCurrentIndexChanged();
            }
        }
    }

    public override ObservableFlatteningCollection<TitledCollection<BaseCellModel>, BaseCellModel>? Cells
    {
        get => CurrentSectionViewModel?.Cells;
    }

    public SectionViewModel CurrentSectionViewModel
    {
        get => _currentSectionViewModel;
        private set
        {
            if (Equals(_currentSectionViewModel, value))
            {
                return;
            }

            _currentSectionViewModel = value;
            // Cells is computed from the current sub-section, so its binding must be told to
            // refresh whenever the sub-section changes.
            RaisePropertyChanged(() => Cells);
            RaisePropertyChanged(() => CurrentSectionViewModel);
        }
    }

    public IList<SectionViewModel> Sections
    {
        get => _sections;
        private set
        {
            if (Equals(_sections, value))
            {
                return;
            }

            _sections = value;
            RaisePropertyChanged(() => Sections);
        }
    }

    public ParameterSectionType SelectedType
    {
        get => _selectedType;
        set
        {
            if (_selectedType == value)
            {
                return;
            }

            _selectedType = value;
            RaisePropertyChanged(() => SelectedType);
        }
    }

    public IMvxAsyncCommand ResetAllCommand { get; }

    public IMvxCommand<BaseCellModel> ResetCommand
    {
        get => _resetCommand;
        set
        {
            if (Equals(_resetCommand, value))
            {
                return;
            }

            _resetCommand = value;
            RaisePropertyChanged(() => ResetCommand);
        }
    }

    public IMvxCommand<BaseCellModel> SelectCommand { get; }

    public bool UnregisterRecipes => true;

    #endregion

    /// <summary>
    /// Services come from the MvvmCross IoC container. The cell commands only start work, and the
    /// single-cell commands record their tasks in taskList.
    /// </summary>
    public MaintenanceParametersSectionViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(section, sectionLog, context, true)
    {
        _userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
        _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();

        taskList = new List<Task>();

        ResetAllCommand = new MvxAsyncCommand(ResetAll);
        SelectCommand = new MvxCommand<BaseCellModel>(OnSelect);
        ResetCommand = new MvxCommand<BaseCellModel>(OnReset);
        SectionSelectedCommand = new MvxCommand<SectionViewModel>(OnSectionSelected);
    }

    /// <summary>
    /// This is async void, so callers cannot await it. OnResume instead synchronizes through
    /// readTask and the semaphore.
    /// </summary>
    public override async void PrepareData(Section section, SectionLog sectionLogModel)
    {
        var sections = new List<SectionViewModel>();

        readTask = new Task(() =>
        {
            for (var i = 0; i < section.ChildrenSections.Count; i++)
            {
                var child = section.ChildrenSections[i];
                // The sub-section type is the child's position among all children. For example,
                // the third child becomes (ParameterSectionType)2 even if an earlier child was
                // skipped for having no cells.
                var type = (ParameterSectionType)i;

                var childSection = new MaintenanceParametersSubSectionViewModel(child, sectionLogModel, OperationContext2, type, this);

                // Children without cells are dropped and are not subscribed to default-set
                // changes.
                if (childSection.Cells.Any())
                {
                    OnDefaultParameterSetChanged += childSection.UpdateDefaults;
                    sections.Add(childSection);
                }
            }
        });

        readTask.Start();

        await readTask;

        Sections = sections;

        // Releasing here, after Sections is set, is what lets a waiting OnResume proceed.
        semaphoreObject.Release();
        CurrentSectionViewModel = Sections.FirstOrDefault();
        SelectedType = ((MaintenanceParametersSubSectionViewModel)CurrentSectionViewModel).SelectedType;
    }

    /// <summary>
    /// Fire-and-forget bridge called from the SelectedIndex setter and from OnResume. It returns
    /// quietly while Sections has not been built yet.
    /// </summary>
    private async void OnCurrentIndexChanged()
    {
        if (Sections is null)
        {
            return;
        }

        await ProcessCurrentIndexChanged(Sections.ElementAt(_selectedIndex));
    }

    /// <summary>
    /// Loads one sub-section from the device. Pending writes are finished first, so they complete
    /// against the section they were issued for. Any running setup-service work is then cancelled
    /// before the new section is initialized. ReloadData runs before InitializeWithSection and
    /// FilterCells runs after it, while a dialog shows the listener's progress.
    /// </summary>
    private async Task ProcessCurrentIndexChanged(SectionViewModel section)
    {
        await FinishWriteOperations();

        CurrentSectionViewModel = section;

        var typpedModel = (MaintenanceParametersSubSectionViewModel) CurrentSectionViewModel;

        SelectedType = typpedModel.SelectedType;

        _parametersSetupService.Cancel();

        var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();

        dialog.Title = LocalizedStrings.GetString("LoadingParametersTitle");

        var listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
        // The dialog title is rewritten with listener.Progress and listener.TotalCount on every
        // property change of the listener.
        listener.PropertyChanged += (sender, e) =>
        {
            dialog.Title = String.Format(LocalizedStrings.GetString("LoadingParametersProgress"), listener.Progress, listener.TotalCount);
        };

        typpedModel.ReloadData();
        await _parametersSetupService.InitializeWithSection(CurrentSectionViewModel, listener);

        typpedModel.FilterCells();
        dialog.Close();
    }

    /// <summary>
    /// Only when at least one recorded write is still running does this show a dialog and wait for
    /// all of them. With an empty or finished list it returns without any dialog.
    /// </summary>
    private async Task FinishWriteOperations()
    {
        if (taskList.AsQueryable().FirstOrDefault(t => t.IsCompleted == false) is not null)
        {
            var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();

            dialog.Title = LocalizedStrings.GetString("FinishingPreviousParameterChangesTitle");

            await Task.WhenAll(taskList.ToArray());

            dialog.Close();
        }
    }

    /// <summary>
    /// Lets the user pick one of the boiler type's default parameter sets. The boiler is found
    /// through the current log's service report. The set matching DefaultParameterSetId gets a
    /// trailing asterisk and is preselected; FindIndex gives -1 when none matches. A null or
    /// negative answer returns null and leaves DefaultParameterSetId unchanged. Otherwise the
    /// chosen set's Id is stored and its DefaultParameter list is returned.
    /// </summary>
    private async Task<List<DefaultParameter>> GetDefaultSetsForDefaultType()
    {
        var logEntity = SectionLogModel.OperationLog;
        var serviceReport = DomainStorage.ServiceReports.GetServiceReport(logEntity.ServiceId);
        var boiler = DomainStorage.Boilers.GetBoiler(serviceReport.BoilerId);

        var defaultParameterSets = DomainStorage.Boilers.GetDefaultParameterSetsForType(boiler.BoilerTypeId);
        var initlialResponse = defaultParameterSets.ToList().FindIndex(x => x.Id == DefaultParameterSetId);

        var result = await _userInteractionProvider.RadioButtonsDialogAsync(defaultParameterSets.Select(x => new ResetRadioItem
            {
                Title = GetDatabaseLocalizedText(x.LocalizedStringKey) + (x.Id == DefaultParameterSetId ? " *" : "")
            })
            .Cast<RadioItem>().ToList(), LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel"), null, initlialResponse);

        if (result is null or < 0)
        {
            return null;
        }

        var selectedParameterSet = defaultParameterSets.ElementAt(result.Value);

        DefaultParameterSetId = selectedParameterSet.Id;

        return selectedParameterSet.DefaultParameter;
    }

    /// <summary>
    /// Finds the report whose stored parameters a reset restores, always excluding the current
    /// report. Commissioning takes the first commissioning report; LastService takes the newest
    /// finished one by CreatedAt. Either type throws a UIException when no report matches, and any
    /// other type returns null.
    /// </summary>
    private ServiceReport GetServiceReportForType(ParameterSectionType type)
    {
        var logEntity = SectionLogModel.OperationLog;
        var serviceReport = DomainStorage.ServiceReports.GetServiceReport(logEntity.ServiceId);
        var boiler = DomainStorage.Boilers.GetBoiler(serviceReport.BoilerId);

        if (type is ParameterSectionType.Commissioning)
        {
            var response = boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion && x.Id != serviceReport.Id);
            if (response is null)
            {
                throw UIException.CreateWithLocalizationKey("ParametersResetError");
            }

            return response;
        }

        if (type is ParameterSectionType.LastService)
        {
            var response = boiler.ServiceReports.OrderByDescending(x => x.CreatedAt)
                .FirstOrDefault(x => x.Id != serviceReport.Id && x.Finished);

            if (response is null)
            {
                throw UIException.CreateWithLocalizationKey("ParametersResetError");
            }

            return response;
        }

        return null;
    }

    /// <summary>
    /// Returns the stored value of the cell's parameter from the report for SelectedType. Default
    /// yields null, so the caller falls back to the cell's default. Any other type without a report
    /// branch throws, and so does a report that lacks this parameter.
    /// </summary>
    private ServiceReportParameter GetServiceReportParameterForCell(ActionResetParameterCellModel cell)
    {
        ServiceReportParameter result = null;

        if (SelectedType is ParameterSectionType.Commissioning)
        {
            var report = GetServiceReportForType(SelectedType);

            var value = DomainStorage.ServiceReports.GetServiceParameterReport(report.Id, cell.Parameter.Id);

            if (value is null)
            {
                throw UIException.CreateWithLocalizationKey("ParametersResetError");
            }

            result = value;
        }
        else if (SelectedType is ParameterSectionType.LastService)
        {
            var report = GetServiceReportForType(SelectedType);

            var value = DomainStorage.ServiceReports.GetServiceParameterReport(report.Id, cell.Parameter.Id);

            if (value is null)
            {
                throw UIException.CreateWithLocalizationKey("ParametersResetError");
            }

            result = value;
        }

        if (result is null && SelectedType is not ParameterSectionType.Default)
        {
            throw UIException.CreateWithLocalizationKey("ParametersResetError");
        }

        return result;
    }

    /// <summary>
    /// Throws only when SelectedType is Default and the cell has no default. For other types a null
    /// default is returned, because the report value is used instead.
    /// </summary>
    private DefaultParameter GetDefaultParameterForCell(ActionResetParameterCellModel cell)
    {
        if (cell.DefaultParameter is null && SelectedType is ParameterSectionType.Default)
        {
            throw UIException.CreateWithLocalizationKey("ParametersResetError");
        }

        return cell.DefaultParameter;
    }

    /// <summary>
    /// A section not in the list makes IndexOf return -1 and is ignored.
    /// </summary>
    private void OnSectionSelected(SectionViewModel sectionViewModel)
    {
        var idx = Sections.IndexOf(sectionViewModel);
        if (idx >= 0)
        {
            SelectedIndex = idx;
        }
    }

    /// <summary>
    /// Starts the write without awaiting it and records the task, so a section switch or reset-all
    /// can wait for it.
    /// </summary>
    private void OnReset(BaseCellModel obj)
    {
        var execution = OnResetAsync(obj);
        taskList.Add(execution);
    }
    
    private async Task OnResetAsync(BaseCellModel obj)
    {
        var cell = obj as ActionResetParameterCellModel;
        // Requests are dropped silently when the cell is not a reset cell, lacks a communication
        // recipe, is already loading, or has no current or comparing value. They are also dropped
        // while the device is disconnected.
        if (cell?.Parameter.ComRecipe is null ||
            cell.IsLoaderVisible ||
            cell.CurrentValue is null ||
            cell.ComparingValue is null ||
            !ConnectionStatusModel.IsConnected)
        {
            return;
        }

        double valueToWrite;
        try
        {
            var serviceReportParameter = GetServiceReportParameterForCell(cell);
            var defaultParameter = GetDefaultParameterForCell(cell);

            // A report value takes precedence over the cell default. When both are null the reset
            // is reported as an error.
            if (serviceReportParameter is not null)
            {
                valueToWrite = serviceReportParameter.Value;
            }
            else if (defaultParameter is not null)
            {
                valueToWrite = defaultParameter.Value;
            }
            else
            {
                throw UIException.CreateWithLocalizationKey("ParametersResetError");
            }
        }
        catch (UIException e)
        {
            // Lookup failures are shown as a message and nothing is written.
            await _userInteractionProvider.MessageAsync(e.Message);
            return;
        }

        await _parametersSetupService.SetValueOnCell(valueToWrite, cell);

        // The write leaves the other sub-sections out of date, so they are flagged.
        AnItemHasChanged(CurrentSectionViewModel);

        ((MaintenanceParametersSubSectionViewModel)CurrentSectionViewModel).FilterCells();
    }

    private void OnSelect(BaseCellModel obj)
    {
        var execution = OnSelectAsync(obj);
        taskList.Add(execution);
    }
    
    /// <summary>
    /// Edits one input cell: enum cells get a picker of named choices and other cells get a numeric
    /// input dialog. The chosen value is written to the device, and the other sub-sections are
    /// flagged as stale.
    /// </summary>
    private async Task OnSelectAsync(BaseCellModel obj)
    {
        var selectedCell = obj as ActionInputParameterCellModel;
        if (selectedCell?.Parameter.ComRecipe is null ||
            selectedCell.IsLoaderVisible ||
            selectedCell.CurrentValue is null ||
            !ConnectionStatusModel.IsConnected) 
        {
            return;
        }

        if (obj is ActionEnumResetParameterCellModel)
        {
            // Only choices inside the cell's current range are offered. With Minimum 0 and Maximum
            // 2, choices valued 0 to 3 shrink to 0, 1 and 2. The picker starts on the choice whose
            // value equals the current value.
            var choices = selectedCell.Parameter.ParameterValueEnum.ParameterValueEnumChoices
                .Where(x => x.Value >= selectedCell.CurrentValue.Minimum && x.Value <= selectedCell.CurrentValue.Maximum)
                .ToList();

            var selected = await _userInteractionProvider.ComboxValuePickerInputAsync(selectedCell.CurrentValue,
                                                                                      choices.Select(x =>
                                                                                                 GetDatabaseLocalizedText(x.NameLocalizedStringKey)).ToList(),
                                                                                      choices.IndexOf(choices.FirstOrDefault(x =>
                                                                                                          x.Value == selectedCell.CurrentValue.Value)),
                                                                                      selectedCell.Title);

            // No selected index means the picker was dismissed, so nothing is written, but
            // FilterCells still runs.
            if (selected.SelectedIndex.HasValue)
            {
                var newElement = choices.ElementAt(selected.SelectedIndex.Value);

                await _parametersSetupService.SetValueOnCell(newElement.Value, (ActionInputParameterCellModel)obj);

                AnItemHasChanged(CurrentSectionViewModel);
            }
        }
        else
        {
            var result = await _userInteractionProvider.ComboxValueDialogInputAsync(selectedCell.CurrentValue, selectedCell.Title);

            // Cancelling skips both the write and FilterCells.
            if (!result.Ok)
            {
                return;
            }
            await _parametersSetupService.SetValueOnCell(result.Value, (ActionInputParameterCellModel)obj);

            AnItemHasChanged(CurrentSectionViewModel);
        }
        
        ((MaintenanceParametersSubSectionViewModel)CurrentSectionViewModel).FilterCells();
    }

    /// <summary>
    /// A loading dialog covers the wait for PrepareData. Awaiting readTask, then taking and
    /// returning the semaphore permit, ensures Sections is assigned before the base resume and the
    /// section reload.
    /// </summary>
    protected override async void OnResume()
    {
        var dialog = await _userInteractionProvider.LoadingDialogAsync();

        await readTask;
        await semaphoreObject.WaitAsync();
        semaphoreObject.Release();

        base.OnResume();

        dialog.Close();
        OnCurrentIndexChanged();
    }

    protected override void OnPause()
    {
        base.OnPause();

        StopComboxCommunication();
    }

    /// <summary>
    /// Cancels the setup service and starts a fresh write list, so writes still in flight are no
    /// longer waited on by FinishWriteOperations.
    /// </summary>
    public void StopComboxCommunication()
    {
        _parametersSetupService.Cancel();

        taskList = [];
    }

    /// <summary>
    /// Restores every parameter of one sub-section from a chosen source. Each option is shown only
    /// when its source exists: commissioning if another commissioning report exists, last service
    /// if another finished report exists, default if the boiler type has default sets. The answer
    /// therefore indexes this list rather than a fixed type.
    /// </summary>
    private async Task ResetAll()
    {
        if (isExecutingCommand)
        {
            return;
        }

        isExecutingCommand = true;
        await FinishWriteOperations();

        var options = new List<RadioItem>();

        var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);

        if (boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion && x.Id != OperationContext2.ReportId) is not null)
        {
            options.Add(new ResetRadioItem
            {
                Title = LocalizedStrings.GetString("ParametersResetCommissioning"), SectionType = ParameterSectionType.Commissioning
            });
        }

        if (boiler.ServiceReports.OrderByDescending(x => x.CreatedAt)
            .FirstOrDefault(x => x.Id != OperationContext2.ReportId && x.Finished) is not null)
        {
            options.Add(new ResetRadioItem
            {
                Title = LocalizedStrings.GetString("ParametersResetLastService"), SectionType = ParameterSectionType.LastService
            });
        }

        if (DomainStorage.Boilers.GetDefaultParameterSetsForType(boiler.BoilerTypeId).AnyOrNull())
        {
            options.Add(new ResetRadioItem
            {
                Title = LocalizedStrings.GetString("ParametersResetDefault"), SectionType = ParameterSectionType.Default
            });
        }

        var result = await _userInteractionProvider.RadioButtonsDialogAsync(options, LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel"),
                                                                            LocalizedStrings.GetString("ParametersResetTitle"), null);

        // With at most three options, an answer from 0 to 2 is accepted; null or negative means
        // the dialog was cancelled.
        if (result is not null and >= 0 and < 3)
        {
            // Stays null until the progress dialog opens. The listener handler checks for it, so
            // progress raised earlier is ignored.
            IUpdateLoadingDialog dialog = null;
            var listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
            listener.PropertyChanged += (sender, e) =>
            {
                if (dialog != null)
                {
                    dialog.Title = String.Format(LocalizedStrings.GetString("ResettingParametersProgress"), listener.Progress, listener.TotalCount);
                }
            };

            try
            {
                var selectedType = ((ResetRadioItem)options[result.Value]).SectionType;

                SectionViewModel section;

                if (selectedType is ParameterSectionType.Default)
                {
                    // Cancelling the default-set choice returns null and ends the reset without
                    // writing.
                    var defaultParameters = await GetDefaultSetsForDefaultType();
                    if (defaultParameters is not null)
                    {
                        section = await SynchronizeBeforeResetAll(selectedType);

                        dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();
                        dialog.Title = LocalizedStrings.GetString("ResettingParametersTitle");

                        await _parametersSetupService.ResetAllCellsFromParameters(new[] { section }, defaultParameters, listener);

                        await SynchronizeAfterResetAll(section);
                    }
                }
                else
                {
                    var serviceReport = GetServiceReportForType(selectedType);

                    if (serviceReport is not null)
                    {
                        section = await SynchronizeBeforeResetAll(selectedType);

                        dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();

                        dialog.Title = LocalizedStrings.GetString("ResettingParametersTitle");

                        var parameters = DomainStorage.ServiceReports.GetServiceReportParameters(serviceReport.Id);

                        await _parametersSetupService.ResetAllCellsFromParameters(new[] { section }, parameters, listener);

                        await SynchronizeAfterResetAll(section);
                    }
                }

                ((MaintenanceParametersSubSectionViewModel)CurrentSectionViewModel).FilterCells();
            }
            catch (UIException e)
            {
                // The dialog is closed before the message is shown, so the message is not hidden
                // behind it.
                dialog?.Close();
                isExecutingCommand = false;
                await _userInteractionProvider.MessageAsync(e.Message);
            }
            finally
            {
                isExecutingCommand = false;
                dialog?.Close();
            }
        }

        isExecutingCommand = false;
    }

    /// <summary>
    /// Flags every sub-section except the given one as not up to date. In this class only the two
    /// Synchronize methods read that flag.
    /// </summary>
    private void AnItemHasChanged(SectionViewModel sectionHasChanged)
    {
        foreach (var section in Sections)
        {
            if (section != sectionHasChanged)
            {
                ((MaintenanceParametersSubSectionViewModel)section).IsUpTodate = false;
            }
        }
    }

    /// <summary>
    /// Picks the sub-section whose type matches the reset source and reloads it if it is stale. The
    /// reload goes through ProcessCurrentIndexChanged, which also makes it the current section
    /// without changing SelectedIndex.
    /// </summary>
    private async Task<SectionViewModel> SynchronizeBeforeResetAll(ParameterSectionType selectedType)
    {
        var sectionBeingReset = Sections.Select(x => (MaintenanceParametersSubSectionViewModel)x)
            .FirstOrDefault(x => x.SelectedType == selectedType);

        if (!sectionBeingReset.IsUpTodate)
        {
            await ProcessCurrentIndexChanged(sectionBeingReset);
        }

        return sectionBeingReset;
    }

    /// <summary>
    /// Restores the on-screen state after a reset. Every other sub-section is flagged as stale, so
    /// the one at SelectedIndex is reloaded and shown again unless it is the reset section itself.
    /// For example, with index 0 selected and the Default section reset, index 0 is flagged,
    /// reloaded and becomes current again.
    /// </summary>
    private async Task SynchronizeAfterResetAll(SectionViewModel sectionBeingReset)
    {
        AnItemHasChanged(sectionBeingReset);

        var selectedTypedSection = (MaintenanceParametersSubSectionViewModel)Sections.ElementAt(_selectedIndex);
        if (!selectedTypedSection.IsUpTodate)
        {
            await ProcessCurrentIndexChanged(selectedTypedSection);
        }
    }
}
