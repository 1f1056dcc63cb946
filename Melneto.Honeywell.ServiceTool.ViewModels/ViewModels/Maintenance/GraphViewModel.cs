/*
 * Shows a live graph of selected parameter values in an HTML page by producing JavaScript call
 * strings and raising them through NewJavaScriptCommand. Commands are queued while caching is on;
 * caching starts on and stays on until StartJavaScript turns it off and replays the queue in
 * order. PauseReading turns caching back on. On resume, the view model resets the graph and loads
 * the saved parameter selection, saving the first action's parameter as the selection if none
 * exists. It then builds one cell per selected parameter and listens to each cell's CurrentValue
 * changes. The first change for a parameter adds a graph line typed by its unit, and every change
 * adds a timestamped point. StartReading and StopReading hand control to the parameters setup
 * service.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Models;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Graphs;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class GraphViewModel : SectionViewModel
    {
        private Section section;
        private SectionLog sectionLog;
        private IParametersSetupService parametersSetupService;
        private List<string> javascriptCache;
        /// <summary>
        /// True from construction, so commands produced before the page is ready are queued instead
        /// of lost.
        /// </summary>
        private bool useJavaScriptCache;
        private int _operationLogId;
        /// <summary>
        /// All action ids of the section, not just the graphed ones. EditClicked passes them on as
        /// JSON.
        /// </summary>
        private IList<int> _parametersActionIds;

        public event EventHandler<string> NewJavaScriptCommand;

        private string _htmlData;
        private List<GraphLine> _lines;
        /// <summary>
        /// Cleared by the first StartJavaScript call; IsPaused reports false while it is still set.
        /// </summary>
        private bool starting = true;

        public GraphViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(section, sectionLog, context, true)
        {
            this.section = section;
            this.sectionLog = sectionLog;
            parametersSetupService = MvvmCross.Mvx.IoCProvider.Resolve<IParametersSetupService>();

            var assetsLoader = new GraphAssetsLoader();
            // The page markup comes from the graph assets and is set once; later changes reach the
            // page only as JavaScript commands.
            HtmlData = assetsLoader.GetGraphHtmlData();
            Lines = new List<GraphLine>();

            useJavaScriptCache = true;
            javascriptCache = new List<string>();
        }

        protected override void OnResume()
        {
            base.OnResume();

            var cells = new ObservableTitledCollection<BaseCellModel>();

            var actionIds = section.SectionActionMaps.Select(x => x.ActionId);
            var actions = DomainStorage.ServiceReports.GetActions(actionIds);

            // Set on every resume so EditClicked sends the current section's actions.
            _parametersActionIds = actions.Select(x => x.Id).ToList();
            _operationLogId = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId).Id;
            var graphParameterIds = DomainStorage.GraphParameters.GetSelectedParameterIds(_operationLogId);
            // With no saved selection and at least one action, the first action's parameter is
            // saved as the only selection and then read back.
            if (graphParameterIds == null || graphParameterIds.Count == 0)
            {
                if (actions.Count > 0)
                {
                    var action = actions.First();
                    var parameter = (ActionInputParameterCellModel)ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLog), true);
                    var graphInputParameter = new GraphSelectedParameter
                    {
                        ActionId = parameter.Action.Id,
                        ParameterId = parameter.Parameter.Id,
                        OperationLogId = _operationLogId,
                    };

                    DomainStorage.GraphParameters.CleanAndSaveSelectedParameters(_operationLogId, new List<GraphSelectedParameter> { graphInputParameter });
                    graphParameterIds = DomainStorage.GraphParameters.GetSelectedParameterIds(_operationLogId);
                }
            }
            // Queued ahead of the new lines. Replacing Lines on the next line lets each parameter
            // be added to the graph again.
            OnNewJavaScriptCommand("resetGraph()");
            this.Lines = new List<GraphLine>();
            foreach (var action in actions)
            {
                var inputParameter = (ActionInputParameterCellModel)ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLog), true);
                // Only actions whose parameter id is in the saved selection get a cell, and only
                // those are graphed.
                if (graphParameterIds.Contains(inputParameter.Parameter.Id))
                {
                    cells.Items.Add(inputParameter);
                }
            }

            var titledCollections = new List<ObservableTitledCollection<BaseCellModel>>();
            titledCollections.Add(cells);
            
            SetCells(titledCollections);
            SetVisited();

            foreach (BaseCellModel item in Cells)
            {
                // New cell objects are built on each resume, so each resume attaches the handler
                // to that resume's cells.
                item.PropertyChanged += Item_PropertyChanged;
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only CurrentValue changes are graphed; the sender is expected to be an
            // ActionInputParameterCellModel.
            if (e.PropertyName == "CurrentValue")
            {
                ActionInputParameterCellModel cell = sender as ActionInputParameterCellModel;

                if(Lines.Where(a => a.ParameterId == cell.Parameter.Id).SingleOrDefault() == null)
                {
                    // A cell whose Unit is null never gets a line, so AddPoint silently drops its
                    // values.
                    if(cell.Unit != null)
                    {
                        string type = "";
                        // Each unit list holds one localized caption, so the branches below
                        // compare the cell's Unit with the text for the current language. A unit
                        // equal to the localized "Unit_Bar" text maps to "bar".
                        List<string> temperatures = new List<string>()
                        {
                            LocalizedStrings.GetString("Unit_Celsius"),
                        };
                        List<string> rpms = new List<string>()
                        {
                            LocalizedStrings.GetString("Unit_Rpm"),
                        };
                        List<string> uAs = new List<string>()
                        {
                            LocalizedStrings.GetString("Unit_MicroAmper"),
                        };
                        List<string> percents = new List<string>()
                        {
                            LocalizedStrings.GetString("Unit_Percent"),
                        };
                        List<string> lPerMins = new List<string>()
                        {
                            LocalizedStrings.GetString("Unit_LitersPerMinute"),
                        };
                        List<string> bars = new List<string>()
                        {
                            LocalizedStrings.GetString("Unit_Bar"),
                        };
                        if (temperatures.Contains(cell.Unit))
                        {
                            type = "temperature";

                        }
                        else if (rpms.Contains(cell.Unit))
                        {
                            type = "rpm";

                        }
                        else if (uAs.Contains(cell.Unit))
                        {
                            type = "uA";

                        }
                        else if (percents.Contains(cell.Unit))
                        {
                            type = "percent";
                        }
                        else if (lPerMins.Contains(cell.Unit))
                        {
                            type = "lPerMin";
                        }
                        else if (bars.Contains(cell.Unit))
                        {
                            type = "bar";
                        }
                        else
                        {
                            // Any unit that matches none of the known captions is graphed as
                            // "digital".
                            type = "digital";
                        }
                        AddLine(
                            cell.Parameter.Id, 
                            cell.Title,
                            cell.Unit,
                            type
                        );
                    }
                }

                // Called for every change, including the one that just created the line, so the
                // first value becomes the line's first point.
                this.AddPoint(cell.Parameter.Id, cell.CurrentValue.Value);
                
            }
        }

        private void OnNewJavaScriptCommand(string e)
        {
            if(useJavaScriptCache == false)
            {
                // Raised directly only while caching is off; otherwise the command is queued in
                // call order.
                NewJavaScriptCommand?.Invoke(this, e);
            }
            else
            {
                javascriptCache.Add(e);
            }
        }

        private void AddLine(int parameterId, string name, string unitCaption, string unitType)
        {
            if (Lines.Where(a => a.ParameterId == parameterId).SingleOrDefault() == null) {
                var line = new GraphLine
                {
                    ParameterId = parameterId,
                    Name = name
                };

                Lines.Add(line);
                // Doubled braces produce literal braces in the script. For parameter 7 named Flow
                // with unit bar, this gives addLine({name:'Flow',parameterId:'7', unitType:'bar',
                // unitCaption:'bar'}).
                OnNewJavaScriptCommand($"addLine({{"
                    + $"name:'{EscapeJavaScript(line.Name)}',"
                    + $"parameterId:'{line.ParameterId}',"
                    + $" unitType:'{EscapeJavaScript(unitType)}',"
                    + $" unitCaption:'{EscapeJavaScript(unitCaption)}'"
                    + $"}})");
            }
        }

        private static string EscapeJavaScript(string value)
        {
            // Backslashes are doubled first so the backslashes added for quotes and line breaks
            // are not doubled again. For example, Flow 'A' becomes Flow \'A\'. Null stays null and
            // interpolates as empty text.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private void AddPoint(int parameterId, double value)
        {
            var line = Lines.Where(a => a.ParameterId == parameterId).SingleOrDefault();
            if (line != null) 
            {
                // The point is kept in the line even while caching, so paused values are still
                // collected and replayed later.
                line.Points.Add(value);
                // Invariant culture keeps 1.5 from becoming 1,5. The "u" format gives a UTC time
                // such as yyyy-MM-dd HH:mm:ssZ.
                OnNewJavaScriptCommand($"addPointWithTime('{parameterId}','{value.ToString(System.Globalization.CultureInfo.InvariantCulture)}','{DateTime.Now.ToUniversalTime().ToString("u")}')");
            }

        }

        /// <summary>
        /// Async void, so callers do not wait for the delay. Commands produced during the 500 ms
        /// are still queued and then flushed with the rest.
        /// </summary>
        public async void StartJavaScript(bool wait = true)
        {
            starting = false;
            if (wait == true)
            {
                await Task.Delay(500);
            }
            
            // Turned off before the replay, so each queued command goes to the event instead of
            // back into the queue.
            useJavaScriptCache = false;
            if(javascriptCache.Count > 0)
            {
                foreach (string e in javascriptCache)
                {
                    OnNewJavaScriptCommand(e);
                }
                javascriptCache.Clear();
            }
        }

        public void PauseReading()
        {
            // Only queues commands; values keep being read and are sent to the page when
            // ResumeReading flushes the queue.
            useJavaScriptCache = true;
        }

        public void ResumeReading()
        {
            // Skips the delay because the page is already loaded.
            StartJavaScript(false);
        }

        public void StartReading()
        {
            parametersSetupService.InitializeWithSection(this, null);
        }


        public void StopReading()
        {
            parametersSetupService.Cancel();
        }

        public void ToggleLegend()
        {
            // Raised directly, bypassing the queue. A legend command issued while caching is on
            // reaches only current subscribers and is not replayed.
            if (LegendVisible == true)
            {
                NewJavaScriptCommand?.Invoke(this, "hideLegend()");
            }
            else
            {
                NewJavaScriptCommand?.Invoke(this, "showLegend()");
            }
            LegendVisible = !LegendVisible;
        }

        public async void EditClicked()
        {
            // Opens the data logging parameter list in graph mode for this operation log, where
            // the graphed parameters are chosen.
            var param = new DataLoggingParametersListViewModel.Parameter
            {
                ParametersActionIds = JsonConvert.SerializeObject(_parametersActionIds),
                OperationLogId = _operationLogId,
                PageType = DataLoggingParametersListViewModel.ListPageType.Graph
            };

            await _navigationService.Navigate<DataLoggingParametersListViewModel, DataLoggingParametersListViewModel.Parameter>(param);
        }

        #region Binding Properties

        public string HtmlData
        {
            get => _htmlData;
            private set
            {
                if (string.Equals(_htmlData, value, StringComparison.Ordinal))
                    return;

                _htmlData = value;
                RaisePropertyChanged();
            }
        }

        private List<GraphLine> Lines
        {
            get => _lines;
            set
            {
                // List equality here is by reference, so only assigning a new list raises a
                // change.
                if (Equals(_lines, value))
                    return;

                _lines = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True only after the first StartJavaScript call and while commands are being queued.
        /// </summary>
        public bool IsPaused { get => useJavaScriptCache && !starting; }

        #region LegendVisible
        /// <summary>
        /// Starts visible, matching the first ToggleLegend call, which hides the legend.
        /// </summary>
        private bool _legendVisibile = true;
        public bool LegendVisible
        {
            get => _legendVisibile;
            private set
            {
                if (_legendVisibile == value) return;
                _legendVisibile = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #endregion
    }
}
