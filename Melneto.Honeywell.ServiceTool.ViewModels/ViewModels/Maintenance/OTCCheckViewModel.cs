/*
 * Builds the outdoor temperature compensation check section. It then draws a curve of boiler
 * setpoint against outdoor temperature. PrepareData reads the equation type from the section's
 * JSON and builds the input parameter cells, a chart group and the remaining action cells. Editing
 * a visible input cell calls InitializeSetupService, which loads parameter values through the
 * setup service. Once every input cell has a value, it computes 41 setpoints for -20..20 °C with
 * formula A or B and hands them to the chart. When the chart changes, the two text cells show its
 * current temperature and setpoint. PrepareData must run first, because InitializeSetupService
 * indexes the _allCells list it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class OTCCheckViewModel : ParameterSectionViewModel, IOnlineOperation
    {
        /// <summary>
        /// Each of the three cell properties skips assignment and notification when the new value
        /// equals the current one, so bound views are not refreshed needlessly.
        /// </summary>
        public ChartCellModel ChartModel
        {
            get => _chartModel;
            set
            {
                if (Equals(_chartModel, value))
                {
                    return;
                }

                _chartModel = value;
                RaisePropertyChanged(() => ChartModel);
            }
        }

        public TitleDetailCellModel SetpointModel
        {
            get => _setpointModel;
            set
            {
                if (Equals(_setpointModel, value))
                {
                    return;
                }

                _setpointModel = value;
                RaisePropertyChanged(() => SetpointModel);
            }
        }

        public TitleDetailCellModel TemperatureModel
        {
            get => _temperatureModel;
            set
            {
                if (Equals(_temperatureModel, value))
                {
                    return;
                }

                _temperatureModel = value;
                RaisePropertyChanged(() => TemperatureModel);
            }
        }

        public OTCCheckViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context)
        : base(section, sectionLog, context)
        {
            Title = LocalizedStrings.GetString("ServiceReportDialogViewModel.OTCsetup");
            // Both services come from the MvvmCross IoC container, not from the constructor.
            // Resolution fails here if either is not registered.
            _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();
            _equationService = Mvx.IoCProvider.Resolve<IOTCCheckEquationService>();
        }

        private ChartCellModel _chartModel;
        private TitleDetailCellModel _setpointModel;
        private TitleDetailCellModel _temperatureModel;

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            if (section.Data != null)
            {
                // Section data is optional JSON, for example {"EquationType":"b"}. The parse
                // ignores case, so "b" becomes EquationType.B. If the data is null, has no usable
                // value or names an unknown type, _equationType keeps its current value.
                SectionData sectionData = JsonConvert.DeserializeObject<SectionData>(section.Data);
                if (sectionData != null && Enum.TryParse(sectionData.EquationType, true, out EquationType equationType))
                {
                    _equationType = equationType;
                }
            }

            _allCells = new List<ActionInputParameterCellModel>();

            // The order of the returned actions fixes the order of _allCells. That order in turn
            // decides which cell feeds P1, P2 and so on in the formulas.
            IEnumerable<int> plannedActionIds = section.SectionActionMaps.Select(x => x.ActionId);
            List<Logic.Contracts.Domain.Entities.Products.Action> actions = DomainStorage.ServiceReports.GetActions(plannedActionIds);

            List<ObservableTitledCollection<BaseCellModel>> allCollections = new List<ObservableTitledCollection<BaseCellModel>>();

            _parametersSection = new ObservableTitledCollection<BaseCellModel>();
            _parametersSection.Title = LocalizedStrings.GetString("OTCSetup.Title").ToUpper();

            foreach (var action in actions.Where(x => x.Type.StartsWith("Input", StringComparison.Ordinal)))
            {
                var actionInitializator = new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel);
                // The cast requires the factory to return an ActionInputParameterCellModel for
                // every "Input" action; any other cell type throws InvalidCastException here.
                ActionInputParameterCellModel inputParameterCell =
                    (ActionInputParameterCellModel)ActionCellFactory.GetActionCell(actionInitializator, Editable);

                // Every input cell is kept for the formulas, even one with a default value that
                // the user never sees.
                _allCells.Add(inputParameterCell);

                // Only cells without a default value are shown for editing. Each one recomputes
                // the chart whenever its CurrentValue changes; other property changes are ignored.
                if (!inputParameterCell.DefaultParameterValue.HasValue)
                {
                    _parametersSection.Items.Add(inputParameterCell);
                    inputParameterCell.PropertyChanged += async (sender, e) =>
                    {
                        if (e.PropertyName == nameof(inputParameterCell.CurrentValue))
                        {
                            await InitializeSetupService();
                        }
                    };
                }
            }

            allCollections.Add(_parametersSection);

            ObservableTitledCollection<BaseCellModel> chartCollection = new ObservableTitledCollection<BaseCellModel>();
            chartCollection.Title = LocalizedStrings.GetString("OTCSetup.Chart").ToUpper();

            // These are placeholder texts until the chart reports real values. -20 °C matches the
            // first temperature of the computed curve.
            SetpointModel = new TitleDetailCellModel(LocalizedStrings.GetString("OTCSetup.Setpoint"), $"0 °C");
            TemperatureModel = new TitleDetailCellModel(LocalizedStrings.GetString("OTCSetup.Temperature"), $"-20 °C");

            ChartModel = new ChartCellModel();

            chartCollection.Items.Add(SetpointModel);
            chartCollection.Items.Add(TemperatureModel);
            chartCollection.Items.Add(ChartModel);

            allCollections.Add(chartCollection);

            // The id list is shared with the header and expandable helpers. Any action id in it is
            // skipped here, so an action grouped under a header or expandable cell does not appear
            // twice.
            List<int> processedActionIds = new List<int>();
            ObservableTitledCollection<BaseCellModel> otherActionsCollection = null;

            foreach (Logic.Contracts.Domain.Entities.Products.Action action in actions.Where(
                         x => !x.Type.StartsWith("Input", StringComparison.Ordinal)))
            {
                if (!processedActionIds.Any(i => i == action.Id))
                {
                    BaseActionCellModel baseActionCellModel = ActionCellFactory.GetActionCell(
                        new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), Editable);

                    // Test if header.
                    if (baseActionCellModel is IHeaderCellModel headerCell)
                    {
                        SetHeaderCells(headerCell, actions, sectionLogModel, processedActionIds, allCollections);
                    }
                    else if (baseActionCellModel is ActionExpandableCellModel expandableCell)
                    {
                        // The catch-all group is created on first use, so it is left out when
                        // every non-input action belongs to a header. It takes its place in
                        // allCollections at the point the first such action is met.
                        if (otherActionsCollection == null)
                        {
                            otherActionsCollection = new ObservableTitledCollection<BaseCellModel>();
                            allCollections.Add(otherActionsCollection);
                        }

                        SetActionExpandableCellModel(expandableCell, actions, sectionLogModel, processedActionIds, otherActionsCollection);
                    }
                    else
                    {
                        if (otherActionsCollection == null)
                        {
                            otherActionsCollection = new ObservableTitledCollection<BaseCellModel>();
                            allCollections.Add(otherActionsCollection);
                        }

                        otherActionsCollection.Items.Add(baseActionCellModel);
                    }
                }
            }

            SetCells(allCollections);
            SetVisited();


            // Any chart property change re-formats both texts. Math.Round uses banker's rounding,
            // so 12.6 becomes "13 °C" and 2.5 becomes "2 °C".
            ChartModel.PropertyChanged += (sender, e) =>
            {
                TemperatureModel.DetailText = $"{(int)Math.Round(ChartModel.Temperature)} °C";
                SetpointModel.DetailText = $"{(int)Math.Round(ChartModel.Setpoint)} °C";
            };
        }

        /// <summary>
        /// Clamps a computed setpoint to the range 0..90. For example, -5 gives 0, 95 gives 90 and
        /// 45 stays 45.
        /// </summary>
        private double ValidatePoint(double point)
        {
            double newValue = point;

            if (point < 0)
            {
                newValue = 0;
            }
            else if (point > 90)
            {
                newValue = 90;
            }

            return newValue;
        }

        protected override async Task InitializeSetupService()
        {
            // The flag is set before the first await. A CurrentValue change that arrives while
            // loading is running returns at once and is not recomputed later.
            if (_initializationInProgress)
            {
                return;
            }

            _initializationInProgress = true;

            var userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
            IDialog loadingDialog = await userInteractionProvider.LoadingDialogAsync();
            // The loading dialog covers only the setup service call; the curve computation below
            // runs after the dialog closes.
            await _parametersSetupService.InitializeWithSectionWithoutUpdate(this);
            loadingDialog.Close();

            // The chart is rebuilt only when every input cell has either a default or a current
            // value. Otherwise the previous points stay as they were.
            if (_allCells.All(
                    x => x.DefaultParameterValue.HasValue || x.CurrentValue != null))
            {
                List<double> points = new List<double>();

                // The loop gives 41 points, one per whole degree from -20 to 20. Point k belongs
                // to temperature k - 20, so points[0] is -20 °C and points[40] is 20 °C.
                for (int i = -20; i <= 20; i++)
                {
                    double value = 0;
                    // Formula A reads the first six cells and formula B the first four. A cell's
                    // current value wins over its default. If the equation type is neither A nor
                    // B, every point stays 0.
                    if (_equationType == EquationType.A)
                    {
                        AFormulaInitializator aFormulaInitializator = new AFormulaInitializator()
                        {
                            P1 = _allCells[0].CurrentValue?.Value ?? _allCells[0].DefaultParameterValue.Value,
                            P2 = _allCells[1].CurrentValue?.Value ?? _allCells[1].DefaultParameterValue.Value,
                            P3 = _allCells[2].CurrentValue?.Value ?? _allCells[2].DefaultParameterValue.Value,
                            P4 = _allCells[3].CurrentValue?.Value ?? _allCells[3].DefaultParameterValue.Value,
                            P5 = _allCells[4].CurrentValue?.Value ?? _allCells[4].DefaultParameterValue.Value,
                            P6 = _allCells[5].CurrentValue?.Value ?? _allCells[5].DefaultParameterValue.Value,

                            Temperature = i,
                        };

                        value = ValidatePoint(_equationService.CalculateSetpointWithAFormula(aFormulaInitializator));
                    }
                    else if (_equationType == EquationType.B)
                    {
                        BFormulaInitializator bFormulaInitializator = new BFormulaInitializator()
                        {
                            P1 = _allCells[0].CurrentValue?.Value ?? _allCells[0].DefaultParameterValue.Value,
                            P2 = _allCells[1].CurrentValue?.Value ?? _allCells[1].DefaultParameterValue.Value,
                            P3 = _allCells[2].CurrentValue?.Value ?? _allCells[2].DefaultParameterValue.Value,
                            P4 = _allCells[3].CurrentValue?.Value ?? _allCells[3].DefaultParameterValue.Value,
                            Temperature = i,
                        };

                        value = ValidatePoint(_equationService.CalculateSetpointWithBFormula(bFormulaInitializator));
                    }

                    points.Add(value);
                }

                // The chart opens at its leftmost point, -20 °C with setpoint points[0]. The
                // PropertyChanged handler above then updates the two text cells.
                ChartModel.Points = points;
                ChartModel.Temperature = -20;
                ChartModel.Setpoint = points[0];
            }

            _initializationInProgress = false;
        }

        private bool _initializationInProgress;
        /// <summary>
        /// Set only from the section data in PrepareData; without valid data it stays at the enum's
        /// default value.
        /// </summary>
        private EquationType _equationType;

        private readonly IParametersSetupService _parametersSetupService;
        private readonly IOTCCheckEquationService _equationService;

        /// <summary>
        /// Holds the input cells in action order; positions 0..5 map to formula parameters P1..P6.
        /// </summary>
        private List<ActionInputParameterCellModel> _allCells;
        private ObservableTitledCollection<BaseCellModel> _parametersSection;

        /// <summary>
        /// Holds the shape of the section's JSON data; only the equation type name is read.
        /// </summary>
        private class SectionData
        {
            public string EquationType { get; set; }
        }
    }
}
