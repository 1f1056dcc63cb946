/*
 * Presents a group of child parameter sections one at a time and lets the user switch between them
 * through a radio-button dialog, forwarding the visible cells and cell selection to the chosen
 * child. PrepareData builds the children from the section's JSON data and selects the first, and
 * the reset command rewrites the cells of all children from a commissioning report, the last
 * finished report or a default parameter set. The shared IParametersSetupService is bound to only
 * one child at a time, so each switch, pause and resume cancels or re-initializes it and moves the
 * connection-change registration along with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DialogModels;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class DialogSectionViewModel : SectionViewModel, IComboxConnectionWatcher
    {
        /// <summary>
        /// The child whose cells are shown; null when the section has no children.
        /// </summary>
        private ParameterSectionViewModel _currentSectionViewModel;
        private List<ParameterSectionViewModel> _sections;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IParametersSetupService _parametersSetupService;
        private DialogData _dialogSectionData;
        /// <summary>
        /// Position of the current child in Sections, used to preselect it in the switch dialog; it
        /// starts at 0, matching the first child chosen in PrepareData.
        /// </summary>
        private int _selectedItemIndex;
        private BaseCellModel _selectedItem;
        /// <summary>
        /// Created on first read and reused afterwards, so the dropdown cell built in PrepareData
        /// and later reads share one command instance.
        /// </summary>
        public IMvxAsyncCommand DialogClickCommand => field ??= new MvxAsyncCommand(OnDialogClick);
        public IMvxAsyncCommand ResetAllCommand { get; }
        public IMvxCommand<BaseCellModel> SelectCommand { get; }

        public ParameterSectionViewModel CurrentSectionViewModel
        {
            get => _currentSectionViewModel;
            private set
            {
                if (Equals(_currentSectionViewModel, value)) return;
                _currentSectionViewModel = value;
                // Cells is read through the current child, so views bound to Cells must be told
                // about the change as well as those bound to this property.
                RaisePropertyChanged(() => Cells);
                RaisePropertyChanged(() => CurrentSectionViewModel);
            }
        }

        public List<ParameterSectionViewModel> Sections
        {
            get => _sections;
            private set
            {
                if (Equals(_sections, value)) return;
                _sections = value;
                RaisePropertyChanged(() => Sections);
            }
        }

        /// <summary>
        /// The section has no cells of its own; switching the current child replaces the whole
        /// visible list.
        /// </summary>
        public override Collections.ObservableFlatteningCollection<Collections.TitledCollection<BaseCellModel>, BaseCellModel> Cells => CurrentSectionViewModel.Cells;


        private BaseCellModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public DialogSectionViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(section,sectionLog, context, true)
        {
            _userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
            _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();

            ResetAllCommand = new MvxAsyncCommand(OnResetAll);
            SelectCommand = new MvxCommand<BaseCellModel>(OnSelect);
        }

        /// <summary>
        /// Only input parameter cells are tracked and forwarded to the current child; any other
        /// cell type is ignored.
        /// </summary>
        private void OnSelect(BaseCellModel obj)
        {
            if (obj is ActionInputParameterCellModel)
            {
                SelectedItem = obj;
                CurrentSectionViewModel.SelectCommand.Execute(obj);
            }
        }

        /// <summary>
        /// Offers only the reset sources that exist for this boiler, then resets from the one the
        /// user picks.
        /// </summary>
        private async Task OnResetAll()
        {
            var items = new List<RadioItem>();

            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);

            // A commissioning report other than the report being edited must exist for this
            // option.
            if (boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion && x.Id != OperationContext2.ReportId) != null)
            {
                items.Add(new ResetRadioItem() { Title = LocalizedStrings.GetString("ParametersResetCommissioning"), SectionType = ParameterSectionType.Commissioning });
            }

            // Reports are ordered newest first so the check finds the most recent finished report
            // other than the current one.
            if (boiler.ServiceReports.OrderByDescending(x => x.CreatedAt)
                    .FirstOrDefault(x => x.Id != OperationContext2.ReportId && x.Finished) != null)
            {
                items.Add(new ResetRadioItem() { Title = LocalizedStrings.GetString("ParametersResetLastService"), SectionType = ParameterSectionType.LastService });
            }

            if (DomainStorage.Boilers.GetDefaultParameterSetsForType(boiler.BoilerTypeId).AnyOrNull())
            {
                items.Add(new ResetRadioItem() { Title = LocalizedStrings.GetString("ParametersResetDefault"), SectionType = ParameterSectionType.Default });
            }


            var selectedIndex = await _userInteractionProvider.RadioButtonsDialogAsync(items, LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel"), LocalizedStrings.GetString("ParametersResetTitle"));
            if (selectedIndex == null)
                return;

            // The index points into the list built above, whose order depends on which options
            // were added: with no commissioning report, index 0 is the last-service item.
            if (selectedIndex is >= 0 and < 3)
            {
                await ResetParametersToType(((ResetRadioItem)items[selectedIndex.Value]).SectionType);
            }
        }

        private async Task OnDialogClick()
        {
            var selectedId = await _userInteractionProvider.RadioButtonsDialogAsync(
                Sections
                    .Select(x => new ResetRadioItem() { Title = GetDatabaseLocalizedText(x.SectionModel.TitleLocalizedStringKey) })
                    .Cast<RadioItem>().ToList(),
                LocalizedStrings.GetString("Ok"),
                LocalizedStrings.GetString("Cancel"),
                GetDatabaseLocalizedText(_dialogSectionData.DialogTitleLocalizedStringKey),
                _selectedItemIndex);
            // Null and negative results both mean the dialog produced no choice, and the current
            // child stays as it is.
            if (selectedId == null)
                return;

            if (selectedId < 0)
                return;

            _selectedItemIndex = selectedId.Value;
            // The old child's connection registration is removed before the switch so that it
            // stops reacting once it is no longer shown.
            CurrentSectionViewModel?.ConnectionStatusModel?.DeregisterConnectionChangedEvent();
            CurrentSectionViewModel = Sections.ElementAt(_selectedItemIndex);
            // Any work still running for the previous child is cancelled before the service is
            // bound to the new one.
            _parametersSetupService.Cancel();
            await _parametersSetupService.InitializeWithSection(CurrentSectionViewModel);
            CurrentSectionViewModel?.ConnectionStatusModel?.RegisterConnectionChangedEvent();
        }
        /// <summary>
        /// Re-binds the service and connection registration that OnPause released; the
        /// initialization task is started without being awaited.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _parametersSetupService.InitializeWithSection(CurrentSectionViewModel);
            CurrentSectionViewModel?.ConnectionStatusModel?.RegisterConnectionChangedEvent();
        }
        /// <summary>
        /// Releases the service and the current child's connection registration while the view is
        /// not active.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            _parametersSetupService.Cancel();
            CurrentSectionViewModel?.ConnectionStatusModel?.DeregisterConnectionChangedEvent();
        }

        /// <summary>
        /// Shows a progress dialog while every child's cells are reset from the chosen source; the
        /// report being excluded is found through the section log's service id.
        /// </summary>
        private async Task ResetParametersToType(ParameterSectionType type)
        {
            var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();
            dialog.Title = LocalizedStrings.GetString("ResettingParametersTitle");
            var listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
            // The handler reads the dialog variable rather than a copied value, so once the dialog
            // is reopened in the default branch, progress goes to the new dialog.
            listener.PropertyChanged += (sender, e) =>
            {
                if (dialog != null)
                    dialog.Title =
                        string.Format(LocalizedStrings.GetString("ResettingParametersProgress"),
                            listener.Progress, listener.TotalCount);
            };

            var log = SectionLogModel.OperationLog;
            var serviceReport = DomainStorage.ServiceReports.GetServiceReport(log.ServiceId);
            var boiler = DomainStorage.Boilers.GetBoiler(serviceReport.BoilerId);
            if (type == ParameterSectionType.Commissioning)
            {
                // Takes the first report flagged as commissioning, in list order, that is not the
                // current report.
                var commissioningReport = boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion && x.Id != serviceReport.Id);
                if (commissioningReport != null)
                {
                    var parameters = DomainStorage.ServiceReports.GetServiceReportParameters(commissioningReport.Id);
                    await _parametersSetupService.ResetAllCellsFromParameters(Sections, parameters, listener);
                }
            }
            else if (type == ParameterSectionType.LastService)
            {
                // Picks the newest finished report other than the current one, as in the
                // availability check in OnResetAll.
                var lastServiceReport = boiler.ServiceReports.OrderByDescending(x => x.CreatedAt)
                    .FirstOrDefault(x => x.Id != serviceReport.Id && x.Finished);
                if (lastServiceReport != null)
                {
                    var parameters = DomainStorage.ServiceReports.GetServiceReportParameters(lastServiceReport.Id);
                    await _parametersSetupService.ResetAllCellsFromParameters(Sections, parameters, listener);
                }
            }
            else
            {
                // Default sets need a second choice, so the progress dialog is closed while the
                // user picks one.
                var defaults =  DomainStorage.Boilers.GetDefaultParameterSetsForType(boiler.BoilerTypeId).ToList();
                // FindIndex returns -1 when no set has the stored id, and that value is passed on
                // as the preselected index.
                var defaultIndex = defaults.FindIndex(x => x.Id == DefaultParameterSetId);
                dialog.Close();
                
                // The stored set is marked with a trailing asterisk; for example, with sets A and
                // B and B stored, the entries read "A" and "B *" and B is preselected.
                var result = await _userInteractionProvider.RadioButtonsDialogAsync(defaults
                        .Select(x => new ResetRadioItem() { Title = GetDatabaseLocalizedText(x.LocalizedStringKey) + (x.Id == DefaultParameterSetId ? " *" :"")})
                        .Cast<RadioItem>().ToList(),
                    LocalizedStrings.GetString("Ok"),
                    LocalizedStrings.GetString("Cancel"),
                    selectedItemIndex:defaultIndex);
                // Cancelling stops the reset here, so the stored default id and all cells stay
                // unchanged.
                if (result == null || result < 0)
                {
                    dialog.Close();
                    return;
                }
                
                // A fresh progress dialog is opened for the reset itself because the first one was
                // closed before the choice.
                dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();
                dialog.Title = LocalizedStrings.GetString("ResettingParametersTitle");
                
                var defaultParameterSet = defaults.ElementAt(result.Value);
                // The chosen set becomes the stored default, so the next reset marks and
                // preselects it.
                DefaultParameterSetId = defaultParameterSet.Id;
                var parameters = defaultParameterSet.DefaultParameter;
                await _parametersSetupService.ResetAllCellsFromParameters(Sections, parameters, listener);

            }
            dialog.Close();
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            // The section's Data string must deserialize to DialogData; a null result stops
            // preparation with an exception.
            _dialogSectionData = JsonConvert.DeserializeObject<DialogData>(section.Data);
            if (_dialogSectionData == null)
                throw new ArgumentNullException(nameof(_dialogSectionData));

            // The dropdown cell opens the switch dialog through DialogClickCommand.
            DialogCellModel = new ActionDialogDropDownCellModel(_dialogSectionData)
            {
                OnClickCommand = DialogClickCommand
            };


            Sections = new List<ParameterSectionViewModel>();
            // Children are created in ascending Order, which fixes both the dialog's entry order
            // and the meaning of _selectedItemIndex.
            foreach (var child in section.ChildrenSections.OrderBy(x => x.Order))
            {
                Sections.Add(new ParameterSectionViewModel(child, sectionLogModel, OperationContext2));
            }

            // The first child is shown initially; with no children the current section is null.
            CurrentSectionViewModel = Sections.FirstOrDefault();
        }
    }
}
