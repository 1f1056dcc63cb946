/*
 * Builds the parameter cells for one maintenance parameter sub-section. For each action of the
 * section it shows a value from the boiler's commissioning report, a value from its most recent
 * other finished report, or a value from the default set, depending on SelectedType. The
 * constructor forwards cell select and reset to the parent parameters view model and then runs
 * PrepareData. PrepareData fills _internalCells and keeps a copy in _internalCellsBackup.
 * FilterCells removes cells in place. UpdateDefaults marks the list stale for the Default type,
 * and ReloadData restores the copy and reapplies defaults, with IsUpTodate as the flag shared
 * between them.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using MelnetoActionModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class MaintenanceParametersSubSectionViewModel : SectionViewModel
    {
        /// <summary>
        /// Cells currently shown; FilterCells removes items from this collection directly.
        /// </summary>
        private ObservableTitledCollection<BaseCellModel> _internalCells;
        /// <summary>
        /// Snapshot filled at the end of PrepareData with the same cell objects, so ReloadData can
        /// bring back top-level cells that FilterCells removed.
        /// </summary>
        private ObservableTitledCollection<BaseCellModel> _internalCellsBackup;

        public IMvxCommand<BaseCellModel> SelectCommand { get; }

        public IMvxCommand<BaseCellModel> ResetCommand { get; }

        /// <summary>
        /// Decides which source PrepareData reads parameter values from, so it has to be set before
        /// PrepareData runs, as the constructor does.
        /// </summary>
        private ParameterSectionType _selectedType = ParameterSectionType.Commissioning;
        public ParameterSectionType SelectedType
        {
            get => _selectedType;
            set
            {
                if (_selectedType == value)
                    return;
                _selectedType = value;
                RaisePropertyChanged(() => SelectedType);
            }
        }

        /// <summary>
        /// UpdateDefaults sets this to false for the Default type; ReloadData rebuilds only while
        /// it is false and then sets it back to true.
        /// </summary>
        private bool _isUpTodate;
        public bool IsUpTodate
        {
            get => _isUpTodate;
            set
            {
                if (_isUpTodate == value)
                    return;
                _isUpTodate = value;
                RaisePropertyChanged(() => IsUpTodate);
            }
        }

        /// <summary>
        /// The commands are created before PrepareData because every cell built there is handed
        /// these same instances; the parent's commands are read when a command executes, so a null
        /// parent command makes the call do nothing.
        /// </summary>
        public MaintenanceParametersSubSectionViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context,
                                               ParameterSectionType selectedType, MaintenanceParametersSectionViewModel maintenanceParametersSectionViewModel) : base(section, sectionLog, context, true)
        {
            SelectedType = selectedType;

            SelectCommand = new MvxCommand<BaseCellModel>(x =>
            {
                maintenanceParametersSectionViewModel.SelectCommand?.Execute(x);
            });

            ResetCommand = new MvxCommand<BaseCellModel>(x =>
            {
                maintenanceParametersSectionViewModel.ResetCommand?.Execute(x);
            });

            PrepareData(section, sectionLog);
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            // Reset before the null check so an early return still leaves a non-null, empty
            // collection for ReloadData and FilterCells.
            _internalCells = new ObservableTitledCollection<BaseCellModel>();

            var visitedActions = new List<int>();

            if (section == null)
                return;

            // Walks operation log, then service report, then boiler, to reach all reports recorded
            // for the same boiler.
            var operationLog = DomainStorage.ServiceReports.GetOperationLog(sectionLogModel.OperationLogId);
            var serviceReport = DomainStorage.ServiceReports.GetServiceReport(operationLog.ServiceId);
            var boiler = DomainStorage.Boilers.GetBoiler(serviceReport.BoilerId);
            var actionIds = section.SectionActionMaps.Select(x => x.ActionId);
            var actions = DomainStorage.ServiceReports.GetActions(actionIds);
            // If no report is flagged as commissioning, the Commissioning type yields no cells at
            // all.
            var commissioningReport = boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion);

            // Newest finished report other than the current one; with finished reports created at
            // times 1 and 5 and the current report at time 9, the time-5 report is chosen.
            var lastReport = boiler.ServiceReports
                .OrderByDescending(x => x.CreatedAt)
                .FirstOrDefault(x => x.Id != serviceReport.Id && x.Finished);

            var defaultSet = DomainStorage.Boilers.GetDefaultParameterSet(DefaultParameterSetId);

            foreach (var action in actions)
            {
                if (visitedActions.Any(i => i == action.Id))
                {
                    continue;
                }

                // The cell is first built with the Commissioning type and the default set so its
                // Parameter and IsPermanent can be read below; the Initialize calls then set it up
                // again for the selected type.
                var currentCell = ActionCellFactory.GetResetCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, null, null, defaultSet));

                currentCell.SelectCommand = SelectCommand;
                currentCell.ResetCommand = ResetCommand;

                // For Commissioning and LastService a cell is added only when the chosen report
                // holds a value for its parameter, or when the cell is permanent, which is then
                // initialized without a value; a missing report adds nothing.
                if (SelectedType == ParameterSectionType.Commissioning)
                {
                    if (commissioningReport != null)
                    {
                        var value = DomainStorage.ServiceReports.GetServiceParameterReport(commissioningReport.Id, currentCell.Parameter.Id);

                        if (value != null)
                        {
                            currentCell.Initialize(new ActionParameterCellInitializer(action, DomainStorage,
                                            SelectedType, sectionLogModel, value, null));
                            _internalCells.Items.Add(currentCell);
                        }
                        else if (currentCell.IsPermanent.GetValueOrDefault())
                        {
                            currentCell.Initialize(new ActionParameterCellInitializer(action, DomainStorage,
                                            SelectedType, sectionLogModel, null, null));
                            _internalCells.Items.Add(currentCell);
                        }
                    }
                }
                else if (SelectedType == ParameterSectionType.LastService)
                {
                    if (lastReport != null)
                    {
                        var value = DomainStorage.ServiceReports.GetServiceParameterReport(lastReport.Id, currentCell.Parameter.Id);

                        if (value != null)
                        {
                            currentCell.Initialize(new ActionParameterCellInitializer(action, DomainStorage,
                                            SelectedType, sectionLogModel, value, null));
                            _internalCells.Items.Add(currentCell);
                        }
                        else if (currentCell.IsPermanent.GetValueOrDefault())
                        {
                            currentCell.Initialize(new ActionParameterCellInitializer(action, DomainStorage,
                                            SelectedType, sectionLogModel, null, null));
                            _internalCells.Items.Add(currentCell);
                        }
                    }
                }
                else
                {
                    // Any other type, such as Default, adds every cell without a report value.
                    currentCell.Initialize(new ActionParameterCellInitializer(action, DomainStorage,
                                            SelectedType, sectionLogModel, null, null));
                    _internalCells.Items.Add(currentCell);
                }
            }

            _internalCellsBackup = new ObservableTitledCollection<BaseCellModel>();

            // Copies references only, so the backup holds the same cell objects as _internalCells.
            foreach (var cell in _internalCells)
            {
                _internalCellsBackup.Items.Add(cell);
            }

            IsUpTodate = true;

            // UpdateTitle changes Title only for the Default type and a set with a non-blank key.
            UpdateTitle(defaultSet);

            // SetCells is skipped entirely when no cell qualified.
            if (_internalCells.Any())
                SetCells(new TitledCollection<BaseCellModel>[] { _internalCells });
        }

        /// <summary>
        /// Restores the list from the backup only when UpdateDefaults has marked it stale, then
        /// pushes the current default set into the input cells.
        /// </summary>
        public void ReloadData()
        {
            if (!IsUpTodate)
            {
                _internalCells.RemoveAllItems();
                foreach (var cell in _internalCellsBackup)
                {
                    _internalCells.Items.Add(cell);
                }
                UpdateCellDefaults();
                IsUpTodate = true;
            }
        }

        public void FilterCells()
        {
            // Deferred query: it is evaluated again at each Contains call below, so it reflects
            // cells already removed earlier in the loop.
            var visitedCells = _internalCells.Items.Where(EqualCells);

            // Iterates copies made with ToList so removing from the collections inside the loop
            // does not break the enumeration.
            foreach (var cell in _internalCells.Items.ToList())
            {
                if (cell is ActionExpandableCellModel expComparingFilterCell)
                {
                    foreach (var item in expComparingFilterCell.Cells.ToList())
                    {
                        // Permanent input cells stay even when they match.
                        bool isPermanent = item is ActionInputParameterCellModel action && action.IsPermanent.GetValueOrDefault();

                        if (visitedCells.Contains(item) && !isPermanent)
                        {
                            expComparingFilterCell.Cells.Remove(item);
                        }
                    }

                    // An expandable cell left with no child cells is removed itself.
                    if (!expComparingFilterCell.Cells.Any())
                    {
                        _internalCells.Items.Remove(expComparingFilterCell);
                    }
                }
                else
                {
                    // Every top-level cell that is not expandable is treated as an input parameter
                    // cell and removed when it matches, unless it is permanent.
                    var filterCell = (ActionInputParameterCellModel)cell;

                    if (visitedCells.Contains(filterCell))
                    {
                        if (!filterCell.IsPermanent.GetValueOrDefault())
                        {
                            _internalCells.Items.Remove(cell);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only the Default type depends on the default set: it is read again, the title is
        /// refreshed, and the list is marked stale for the next ReloadData.
        /// </summary>
        public void UpdateDefaults()
        {
            if (SelectedType == ParameterSectionType.Default)
            {
                var defaultSet = DomainStorage.Boilers.GetDefaultParameterSet(DefaultParameterSetId);

                UpdateTitle(defaultSet);

                IsUpTodate = false;
            }
        }

        /// <summary>
        /// Title stays unchanged when the set is null or its key is blank.
        /// </summary>
        private void UpdateTitle(DefaultParameterSet defaultSet)
        {
            if (SelectedType == ParameterSectionType.Default)
            {
                if (!string.IsNullOrWhiteSpace(defaultSet?.LocalizedStringKey))
                {
                    Title = GetDatabaseLocalizedText(defaultSet.LocalizedStringKey);
                }
            }
        }

        /// <summary>
        /// Walks only the top-level Cells, so input cells nested inside expandable cells do not
        /// receive the new default here.
        /// </summary>
        private void UpdateCellDefaults()
        {
            if (SelectedType == ParameterSectionType.Default)
            {
                var defaultSet = DomainStorage.Boilers.GetDefaultParameterSet(DefaultParameterSetId);
                foreach (var cell in Cells)
                {
                    if (cell is ActionInputParameterCellModel c)
                    {
                        c.UpdateDefault(defaultSet);
                    }
                }
            }
        }
    }
}
