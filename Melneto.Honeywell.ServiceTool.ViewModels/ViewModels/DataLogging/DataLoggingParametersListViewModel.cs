/*
 * Shows a selectable list of parameters for one operation log and saves the chosen set, for either
 * data logging or a graph. MvvmCross calls Prepare first with a JSON list of action ids, the
 * operation log id and the page type. Initialize then loads those actions from graph or
 * data-logging storage, turns them into input parameter cells and marks the ones already saved as
 * selected. Select toggles a cell and refreshes DoneEnabled, and Done writes the selected cells to
 * storage for that operation log before closing the page.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging
{

    public class DataLoggingParametersListViewModel : DomainViewModelBase, IMvxViewModel<DataLoggingParametersListViewModel.Parameter>
    {
        public class Parameter
        {
            /// <summary>
            /// JSON array of action ids, deserialized as IList&lt;int&gt; in Initialize.
            /// </summary>
            public string ParametersActionIds { get; set; }
            public int OperationLogId { get; set; }
            /// <summary>
            /// Chooses which storage Initialize reads from and Done writes to; any value other than
            /// Graph is handled as DataLogging.
            /// </summary>
            public ListPageType PageType { get; set; }
        }

        public enum ListPageType
        {
            DataLogging,
            Graph
        }

        public IMvxAsyncCommand DoneCommand => _doneCommand ??= new MvxAsyncCommand(Done);
        public IMvxAsyncCommand<DataLoggingListParamCellModel> SelectCommand => _selectCommand ??= new MvxAsyncCommand<DataLoggingListParamCellModel>(Select);

        /// <summary>
        /// Graph pages need at least one selected parameter before Done is enabled; data-logging
        /// pages may be saved with nothing selected.
        /// </summary>
        public bool DoneEnabled
        {
            get
            {
                if (_pageType == ListPageType.Graph)
                {
                    return Cells
                        .Where(x => x is DataLoggingListParamCellModel)
                        .Cast<DataLoggingListParamCellModel>()
                        .Count(x => x.IsSelected) > 0;
                }

                return true;
            }
        }

        public bool IsLandscape => _pageType == ListPageType.Graph;

        public DataLoggingParametersListViewModel(IServiceToolDomainStorage domainStorage) : base(domainStorage)
        {
            Title = GetLocalizedString(nameof(Title));
        }

        /// <summary>
        /// Must run before Initialize, which depends on all three values stored here.
        /// </summary>
        public void Prepare(Parameter param)
        {
            _parametersActionIds = param.ParametersActionIds;
            _operationLogId = param.OperationLogId;
            _pageType = param.PageType;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            List<ActionInputParameterCellModel> parameters;
            IList<int> selectedParameters;

            switch (_pageType)
            {
                case ListPageType.Graph:
                    // Both branches build cells the same way: each action goes through
                    // ActionCellFactory as an editable commissioning cell, and results that are
                    // not ActionInputParameterCellModel become null through the as cast and are
                    // dropped.
                    parameters = DomainStorage.ServiceReports.GetActions(JsonConvert.DeserializeObject<IList<int>>(_parametersActionIds))
                        .Select(x => ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(x, DomainStorage, ParameterSectionType.Commissioning), editable: true) as ActionInputParameterCellModel)
                        .Where(x => x != null)
                        .ToList();
                    // Ids already saved for this operation log, used below to preselect matching
                    // cells.
                    selectedParameters = DomainStorage.GraphParameters.GetSelectedParameterIds(_operationLogId);
                    break;
                case ListPageType.DataLogging:
                default:
                    parameters = DomainStorage.DataLoggings.GetActions(JsonConvert.DeserializeObject<IList<int>>(_parametersActionIds))
                        .Select(x => ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(x, DomainStorage, ParameterSectionType.Commissioning), editable: true) as ActionInputParameterCellModel)
                        .Where(x => x != null)
                        .ToList();
                    selectedParameters = DomainStorage.DataLoggings.GetSelectedParameterIds(_operationLogId);
                    break;
            }

            var cells = new ObservableTitledCollection<BaseCellModel>();
            foreach (var parameter in parameters)
            {
                // A parameter whose title is null or empty gets no cell, so it can neither be
                // shown nor selected.
                if (string.IsNullOrEmpty(parameter?.Title))
                    continue;

                // Title is a key resolved through GetDatabaseLocalizedText; preselection matches
                // on Parameter.Id, so saved ids [4, 9] select only the cells whose Parameter.Id is
                // 4 or 9.
                string title = GetDatabaseLocalizedText(parameter.Title);
                cells.Items.Add(new DataLoggingListParamCellModel(title)
                {
                    IsSelected = selectedParameters.Contains(parameter.Parameter.Id),
                    Parameter = parameter.Parameter,
                    Action = parameter.Action
                });
            }

            SetCells(cells);
        }

        private async Task Select(DataLoggingListParamCellModel vm)
        {
            vm.IsSelected = !vm.IsSelected;
            // DoneEnabled is computed, so its change must be raised by hand after each toggle for
            // the Done button to follow the selection.
            await RaisePropertyChanged(() => DoneEnabled);
        }

        private async Task Done()
        {
            // Only DataLoggingListParamCellModel cells are considered; other cell types in the
            // collection are ignored.
            var selectedCells = Cells
                .Where(x => x is DataLoggingListParamCellModel)
                .Cast<DataLoggingListParamCellModel>()
                .Where(x => x.IsSelected)
                .ToList();
            Logger.Logger.Log_Action(this, "Saving selected cells, count: " + selectedCells.Count);
            switch (_pageType)
            {
                case ListPageType.Graph:
                    // Each selected cell becomes one record carrying its action id, parameter id
                    // and this operation log id; the Select is deferred and is passed to storage
                    // unevaluated.
                    var graphParameters = selectedCells
                        .Select(x => new GraphSelectedParameter()
                        {
                            ActionId = x.Action.Id,
                            ParameterId = x.Parameter.Id,
                            OperationLogId = _operationLogId,
                        });

                    DomainStorage.GraphParameters.CleanAndSaveSelectedParameters(_operationLogId, graphParameters);
                    break;
                case ListPageType.DataLogging:
                default:
                    var dataLoggingParameters = selectedCells
                        .Select(x => new DataLoggingSelectedParameter()
                    {
                        ActionId = x.Action.Id,
                        ParameterId = x.Parameter.Id,
                        OperationLogId = _operationLogId,
                    });

                    DomainStorage.DataLoggings.CleanAndSaveSelectedParameters(_operationLogId, dataLoggingParameters);
                    break;
            }

            // The page closes only after the save call for the chosen page type has returned.
            await Close();
        }

        private IMvxAsyncCommand _doneCommand;
        private IMvxAsyncCommand<DataLoggingListParamCellModel> _selectCommand;
        private string _parametersActionIds;
        private int _operationLogId;
        private ListPageType _pageType;
    }
}
