/*
 * Shows the boiler's error history and lets the user open the detail page of an error. PrepareData
 * resolves the runtime error service and fills its HistoryCells from the section's first action,
 * expanding a header action into its child actions. That collection becomes the only section given
 * to SetCells. OnResume turns the JSON section data into a read recipe plus pairs of error and
 * duration recipes and initializes the service with them; OnPause cancels the service. Selecting a
 * history item navigates to RuntimeErrorDetailViewModel with the item's error code.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class MaintenanceErrorHistoryViewModel : SectionViewModel, IOnlineOperation, INotifyPropertyChanged
    {
        private SectionData _sectionData;
        private IRuntimeErrorService runtimeErrorService;
        private IMvxAsyncCommand<BaseCellModel> selectCommand;

        public bool UnregisterRecipes => true;

        public IRuntimeErrorService RuntimeErrorService
        {
            get => runtimeErrorService;
            private set
            {
                if (Equals(runtimeErrorService, value))
                {
                    return;
                }
                runtimeErrorService = value;
                RaisePropertyChanged(() => RuntimeErrorService);
            }
        }

        public IMvxAsyncCommand<BaseCellModel> SelectCommand
        {
            get => selectCommand;

            protected set
            {
                if (Equals(selectCommand, value))
                {
                    return;
                }

                selectCommand = value;
                RaisePropertyChanged(() => SelectCommand);
            }
        }

        public MaintenanceErrorHistoryViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(section, sectionLog, context, true)
        {
            Title = GetLocalizedString("Title");

            SelectCommand = new MvxAsyncCommand<BaseCellModel>(OnSelect);
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            // A section with no Data leaves _sectionData null, which makes OnResume skip starting
            // the error service.
            _sectionData = section?.Data == null ? null : JsonConvert.DeserializeObject<SectionData>(section.Data);
            RuntimeErrorService = Mvx.IoCProvider.Resolve<IRuntimeErrorService>();

            var ids = section.SectionActionMaps.Select(s => s.ActionId);
            // Only the first action mapped to the section is used to build the list.
            var action = DomainStorage.ServiceReports.GetActions(ids).FirstOrDefault();
            var actionCell = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), true);

            // A header action supplies the list title and the ids of its child actions, and each
            // child becomes its own cell.
            if (actionCell is ActionHeaderCellModel actionHeader)
            {
                RuntimeErrorService.HistoryCells.Title = actionHeader.Title;

                foreach (var actionId in actionHeader.ActionIds)
                {
                    // Each child id is looked up on its own; an id with no stored action is
                    // skipped.
                    var actions = DomainStorage.ServiceReports.GetActions(new int[] { actionId });
                    var act = actions.FirstOrDefault();
                    if (act != null)
                    {
                        // Child cells take this view model's Editable flag, whereas the header
                        // cell above was created with true.
                        var actionChild = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(act, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), Editable);
                        RuntimeErrorService.HistoryCells.Items.Add(actionChild);
                    }
                }
            }
            else
            {
                // A non-header action is shown as the single item under an empty title.
                RuntimeErrorService.HistoryCells.Title = string.Empty;                
                RuntimeErrorService.HistoryCells.Items.Add(actionCell);
            }

            // The grid is backed by the service's own HistoryCells collection, so cells the
            // service adds there appear in this view.
            SetCells(new TitledCollection<BaseCellModel>[] { RuntimeErrorService.HistoryCells });
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Without section data nothing is read, and the history list keeps only the cells
            // built in PrepareData.
            if (_sectionData == null)
            {
                return;
            }

            List<HistoryErrorRecipePair> historyRecipes = null;

            if (_sectionData is SectionData)
            {
                // Each pair of recipe ids from the JSON becomes a pair of recipes looked up in
                // storage; with two history entries the service receives two pairs, in the same
                // order.
                historyRecipes = _sectionData.HistoryRecipes.Select(x => new HistoryErrorRecipePair
                {
                    ErrorRecipe = DomainStorage.ServiceReports.GetComRecipeById(x.ErrorRecipeId),
                    DurationRecipe = DomainStorage.ServiceReports.GetComRecipeById(x.DurationRecipeId)
                }).ToList();
            }


            // Initialization runs on every resume, using the read recipe, the history pairs, the
            // operation context and the Maintenance cell type.
            RuntimeErrorService.Initialize(
                DomainStorage.ServiceReports.GetComRecipeById(_sectionData?.ReadRecipeId),
                historyRecipes,
                OperationContext2,
                null,
                ErrorCellTypes.Maintenance);
        }

        protected override void OnPause()
        {
            base.OnPause();
            StopComboxCommunication();
        }

        public void StopComboxCommunication()
        {
            RuntimeErrorService.Cancel();
        }

        private async Task OnSelect(BaseCellModel obj)
        {
            // Only history item cells navigate; any other cell that is selected does nothing.
            if (obj is RuntimeErrorHistoryItemCellModel)
            {
                var navigationRequest = new RuntimeErrorDetailViewModel.Parameter
                { ErrorCode = (obj as RuntimeErrorHistoryItemCellModel).ErrorData.Code, Context = OperationContext2 };
                await _navigationService.Navigate<RuntimeErrorDetailViewModel, RuntimeErrorDetailViewModel.Parameter>(navigationRequest);
            }
        }

        /// <summary>
        /// Shape of the JSON in section.Data; Newtonsoft maps the properties by name, and recipe
        /// ids are kept as strings.
        /// </summary>
        private class SectionData
        {
            public string ReadRecipeId { get; set; }

            public string ResetRecipeId { get; set; }
            public string ResetValue { get; set; }

            public HistoryRecipeData[] HistoryRecipes { get; set; }
        }

        /// <summary>
        /// One history entry: the recipe that reads an error and the recipe that reads its
        /// duration.
        /// </summary>
        private class HistoryRecipeData
        {
            public string ErrorRecipeId { get; set; }
            public string DurationRecipeId { get; set; }
        }
    }
}
