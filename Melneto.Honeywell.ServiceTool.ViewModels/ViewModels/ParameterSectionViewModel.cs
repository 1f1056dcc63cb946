/*
 * Shows one section of parameter cells and keeps them in step with the connected device through
 * IParametersSetupService. The service is initialized with this section each time the view
 * resumes, and cancelled on pause. Reset-all offers up to three sources: the commissioning report,
 * the newest finished service report, or a default parameter set for the boiler type. It then
 * pushes the chosen parameters into the cells through ResetAllCellsFromParameters, with a progress
 * listener updating the dialog title. Selecting a cell opens a picker or value dialog and writes
 * the result back with SetValueOnCell; HasResetButton comes from the section's JSON data.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    using Melneto.Honeywell.ServiceTool.Localization;
    using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
    using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
    using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
    using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
    using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
    using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
    using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
    using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
    using Melneto.Honeywell.ServiceTool.ViewModels.Services;
    using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
    using MvvmCross;
    using MvvmCross.Commands;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class ParameterSectionViewModel : SectionViewModel, Contracts.IOnlineOperation
    {
        /// <summary>
        /// Stays true only when the section has no Data or it deserializes to null; a JSON object
        /// without the field yields false, because SectionData's property defaults to false.
        /// </summary>
        private bool hasResetButton = true;

        private IMvxAsyncCommand resetAllCommand;

        private IMvxCommand<Models.BaseCellModel> selectCommand;

        private readonly IUserInteractionProvider _userInteractionProvider;

        private readonly IParametersSetupService _parametersSetupService;

        /// <summary>
        /// Makes OnResetAll ignore repeated invocations while its dialogs or a reset are still
        /// running; the finally block always clears it.
        /// </summary>
        private bool isExecutingCommand;

        public bool HasResetButton
        {
            get => this.hasResetButton;
            private set
            {
                if (this.hasResetButton == value) return;
                this.hasResetButton = value;
                RaisePropertyChanged(() => HasResetButton);
            }
        }

        public IMvxAsyncCommand ResetAllCommand
        {
            get => this.resetAllCommand;
            private set
            {
                if (object.Equals(this.resetAllCommand, value))
                    return;
                this.resetAllCommand = value;
                this.RaisePropertyChanged(() => ResetAllCommand);
            }
        }

        public IMvxCommand<Models.BaseCellModel> SelectCommand
        {
            get => this.selectCommand;
            protected set
            {
                if (object.Equals(this.selectCommand, value))
                    return;
                this.selectCommand = value;
                this.RaisePropertyChanged(() => SelectCommand);
            }
        }

        public bool UnregisterRecipes => true;

        public ParameterSectionViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context)
            : base(section, sectionLog, context, true)
        {
            // Both services are resolved from the MvvmCross container here rather than injected,
            // and the commands are created once for the instance's lifetime.
            _userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
            _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();

            this.ResetAllCommand = new MvxAsyncCommand(OnResetAll);
            this.SelectCommand = new MvxCommand<Models.BaseCellModel>(OnSelect);
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            // The base runs first, then only the reset-button flag is read from the section's JSON
            // Data.
            base.PrepareData(section, sectionLogModel);

            if (section.Data != null)
            {
                var data = JsonConvert.DeserializeObject<SectionData>(section.Data);
                if (data != null)
                {
                    this.HasResetButton = data.HasResetButton;
                }
            }
        }

        protected virtual async Task InitializeSetupService()
        {
            // The second argument is always null here; derived classes can override this method to
            // initialize the service differently.
            await _parametersSetupService.InitializeWithSection(this, null);
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // Runs on every resume after the base, so the setup service is re-initialized each
            // time the view becomes active again, mirroring the cancel in OnPause.
            await InitializeSetupService();
        }

        protected override void OnPause()
        {
            base.OnPause();

            this.StopComboxCommunication();
        }

        public void StopComboxCommunication()
        {
            _parametersSetupService.Cancel();
        }

        private async Task OnResetAll()
        {
            if (isExecutingCommand)
                return;

            isExecutingCommand = true;
            try
            {

            // Each option is added only when its source exists, so positions in this list vary;
            // the chosen item's SectionType, not its index, decides the source.
            var radioItems = new List<RadioItem>();

            var boiler = DomainStorage.Boilers.GetBoiler(OperationContext2.BoilerId);
            // Any report flagged IsComminsion other than the current one qualifies.
            var foundCommissioning = boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion && x.Id != OperationContext2.ReportId) != null;
            if (foundCommissioning)
                radioItems.Add(new ResetRadioItem { Title = LocalizedStrings.GetString("ParametersResetCommissioning"), SectionType = ParameterSectionType.Commissioning });

            // Takes the newest finished report other than the current one. Example: finished A on
            // day 1, unfinished B on day 2, current C: A is chosen.
            var foundLastService = boiler.ServiceReports.OrderByDescending(x => x.CreatedAt).FirstOrDefault(x => x.Id != OperationContext2.ReportId && x.Finished) != null;
            if (foundLastService)
                radioItems.Add(new ResetRadioItem { Title = LocalizedStrings.GetString("ParametersResetLastService"), SectionType = ParameterSectionType.LastService });

            if (DomainStorage.Boilers.GetDefaultParameterSetsForType(boiler.BoilerTypeId).AnyOrNull())
                radioItems.Add(new ResetRadioItem { Title = LocalizedStrings.GetString("ParametersResetDefault"), SectionType = ParameterSectionType.Default });

            var result = await this._userInteractionProvider.RadioButtonsDialogAsync(radioItems, LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel"), LocalizedStrings.GetString("ParametersResetTitle"), null);
            // A result with no value leaves parameters unchanged.
            if (result.HasValue && result.Value >= 0 && result.Value < 3)
            {
                await ResetParametersToType(((ResetRadioItem)radioItems[result.Value]).SectionType);
            }

            }
            finally
            {
                this.isExecutingCommand = false;
            }
        }

        private async Task ResetParametersToType(ParameterSectionType type)
        {
            // The dialog variable is captured by the handler below, so after it is reassigned in
            // the default branch, progress and the final Close go to the new dialog.
            var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();

            dialog.Title = LocalizedStrings.GetString("ResettingParametersTitle");
            var listener = Mvx.IoCProvider.Resolve<Logic.Contracts.ExternalServices.IProgressBatchListener>();
            listener.PropertyChanged += (sender, e) =>
            {
                if (dialog != null)
                {
                    // Title shows progress against total, filled from the listener's Progress and
                    // TotalCount.
                    dialog.Title = string.Format(LocalizedStrings.GetString("ResettingParametersProgress"), listener.Progress, listener.TotalCount);
                }
            };

            try
            {
            // The boiler is looked up through the operation log's service report, and that
            // report's Id is excluded the same way OnResetAll excluded the context's report.
            var operationLog = this.SectionLogModel.OperationLog;
            var serviceReport = DomainStorage.ServiceReports.GetServiceReport(operationLog.ServiceId);
            var boiler = DomainStorage.Boilers.GetBoiler(serviceReport.BoilerId);
            if (type == ParameterSectionType.Commissioning)
            {
                var foundCommissioning = boiler.ServiceReports.FirstOrDefault(x => x.IsComminsion && x.Id != serviceReport.Id);
                if (foundCommissioning != null)
                {
                    var parameters = DomainStorage.ServiceReports.GetServiceReportParameters(foundCommissioning.Id);
                    await _parametersSetupService.ResetAllCellsFromParameters(new ParameterSectionViewModel[] { this }, parameters, listener);
                }
            }
            else if (type == ParameterSectionType.LastService)
            {
                var foundLastService = boiler.ServiceReports.OrderByDescending(x => x.CreatedAt).FirstOrDefault(x => x.Id != serviceReport.Id && x.Finished);
                if (foundLastService != null)
                {
                    var parameters = DomainStorage.ServiceReports.GetServiceReportParameters(foundLastService.Id);
                    await _parametersSetupService.ResetAllCellsFromParameters(new ParameterSectionViewModel[] { this }, parameters, listener);
                }
            }
            else
            {
                var defaultParameterSets = DomainStorage.Boilers.GetDefaultParameterSetsForType(boiler.BoilerTypeId);
                // Index of the currently stored default set, used to preselect it in the picker;
                // FindIndex gives -1 when it is not in the list.
                var selectedSetIndex = defaultParameterSets.ToList().FindIndex(x => x.Id == DefaultParameterSetId);

                // The progress dialog is closed while the user picks a set, since no reset is
                // running yet.
                dialog.Close();
                
                // Each set is listed by its localized name, and the currently stored set gets a
                // trailing " *".
                var defaultResult = await this._userInteractionProvider.RadioButtonsDialogAsync(defaultParameterSets.Select(x => new ResetRadioItem { Title = GetDatabaseLocalizedText(x.LocalizedStringKey) + (x.Id == DefaultParameterSetId ? " *" : "") }).Cast<RadioItem>().ToList(), LocalizedStrings.GetString("Ok"), LocalizedStrings.GetString("Cancel"), null, selectedSetIndex);
                if (!defaultResult.HasValue || defaultResult.Value < 0)
                {
                    // Cancelling returns here; the finally block still calls Close on the same
                    // dialog.
                    dialog.Close();
                    return;
                }

                // A fresh progress dialog is opened for the actual reset.
                dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();
                dialog.Title = LocalizedStrings.GetString("ResettingParametersTitle");

                var selected = defaultParameterSets.ElementAt(defaultResult.Value);
                // Remembering the chosen set makes it the preselected, starred entry next time.
                DefaultParameterSetId = selected.Id;

                var parameters = selected.DefaultParameter;
                await _parametersSetupService.ResetAllCellsFromParameters(new ParameterSectionViewModel[] { this }, parameters, listener);
            }

            }
            finally
            {
                dialog.Close();
            }
        }

        /// <summary>
        /// Shape of the section's JSON Data; only the reset-button flag is read.
        /// </summary>
        private class SectionData
        {
            public bool HasResetButton { get; set; }
        }

        private async void OnSelect(Models.BaseCellModel obj)
        {
            var selectedCell = obj as ActionInputParameterCellModel;
            // Nothing happens unless the section is editable, the device is connected, and the
            // cell is an input parameter cell with a ComRecipe, a current value, and no loader
            // showing.
            if (!this.Editable || (selectedCell?.Parameter.ComRecipe == null || selectedCell.IsLoaderVisible || selectedCell.CurrentValue == null) || !this.ConnectionStatusModel.IsConnected)
                return;

            if (obj is ActionEnumInputParameterCellModel)
            {
                // Only enum choices inside the current value's Minimum..Maximum are offered.
                // Example: choices 0 to 5 with range 1 to 3 show 1, 2 and 3. The preselected
                // position is that of the current value within this filtered list.
                var choices = selectedCell.Parameter.ParameterValueEnum.ParameterValueEnumChoices.Where(x => x.Value >= selectedCell.CurrentValue.Minimum && x.Value <= selectedCell.CurrentValue.Maximum).ToList();
                var result = await _userInteractionProvider.ComboxValuePickerInputAsync(selectedCell.CurrentValue, choices.Select(x => GetDatabaseLocalizedText(x.NameLocalizedStringKey)).ToList(), choices.IndexOf(choices.FirstOrDefault(x => x.Value == selectedCell.CurrentValue.Value)), selectedCell.Title);
                if (result.SelectedIndex.HasValue)
                {
                    // The returned index refers to the same filtered list, so it maps straight
                    // back to a choice's Value.
                    var choice = choices.ElementAt(result.SelectedIndex.Value);
                    await _parametersSetupService.SetValueOnCell(choice.Value, (ActionInputParameterCellModel)obj);
                }
            }
            else
            {
                // Non-enum cells use a free value dialog; a result that is not Ok leaves the cell
                // untouched.
                var result = await _userInteractionProvider.ComboxValueDialogInputAsync(selectedCell.CurrentValue, selectedCell.Title);
                if (!result.Ok)
                    return;

                await _parametersSetupService.SetValueOnCell(result.Value, (ActionInputParameterCellModel)obj);
            }
        }
    }
}
