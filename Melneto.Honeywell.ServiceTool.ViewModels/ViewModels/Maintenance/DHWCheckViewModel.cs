/*
 * Builds a section screen that plots live parameter readings on a chart. PrepareData parses the
 * section's JSON for the header captions. It then puts a web-view chart cell and the action text
 * cells in CellsVisible, and keeps input parameter cells in the separate Cells list. StartReading
 * hands this view model to the parameters setup service, and StopComboxCommunication cancels that
 * service. When a parameter cell reports a new CurrentValue, Item_PropertyChanged creates a chart
 * line for that parameter id the first time it appears and then appends the value as a point. A
 * messenger subscription reloads the text cells' images when the user comes back from the comment
 * and photo screen.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DHWCHCheck;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class DHWCheckViewModel : SectionViewModel, IOnlineOperation
    {
        private DHWCHCheckData _dialogSectionData;
        private Section section;
        private SectionLog sectionLog;
        private IParametersSetupService parametersSetupService;
        private readonly MvxSubscriptionToken _loadToken;
        /// <summary>
        /// Text cells placed in the visible section, kept apart so OnMessageReceived can reload
        /// their images.
        /// </summary>
        private List<ActionTextCellModel> _visibleCellsInternal;
        private WebViewChartCellModel chartCell;
        private List<GraphLine> _lines;
        private string mainCaption;
        private string secondaryCaption;
        private ObservableFlatteningCollection<TitledCollection<BaseCellModel>, BaseCellModel> cellsVisible;

        /// <summary>
        /// One GraphLine per parameter id already sent to the chart. AddLine keeps the ids unique,
        /// and the SingleOrDefault lookups depend on that, since a duplicate id would make them
        /// throw.
        /// </summary>
        private List<GraphLine> lines
        {
            get => _lines;
            set
            {
                if (Equals(_lines, value))
                {
                    return;
                }

                _lines = value;
                RaisePropertyChanged(() => lines);
            }
        }

        public DHWCheckViewModel(Section section, SectionLog sectionLog,
          OperationContextRequestBy2 context)
            : base(section, sectionLog, context, true)
        {
            this.section = section;
            this.sectionLog = sectionLog;
            lines = new List<GraphLine>();

            parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();

            // The token is kept in a field because an MvvmCross messenger subscription lasts only
            // while its token stays referenced.
            _loadToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<NavigationBackMessage<Comment>>(OnMessageReceived);
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            // If section.Data is the JSON literal null, deserialization gives null and preparation
            // stops with ArgumentNullException.
            _dialogSectionData = JsonConvert.DeserializeObject<DHWCHCheckData>(section.Data);

            if (_dialogSectionData == null)
            {
                throw new ArgumentNullException(nameof(_dialogSectionData));
            }

            MainCaption = GetDatabaseLocalizedText(_dialogSectionData.HeaderTitleLocalizedStringKey);
            SecondaryCaption = GetDatabaseLocalizedText(_dialogSectionData.HeaderDetailLocalizedStringKey);

            var ids = section.SectionActionMaps.Select(s => s.ActionId);
            var actions = DomainStorage.ServiceReports.GetActions(ids);

            var parameterActionSection = new ObservableTitledCollection<BaseCellModel>();
            var settingActionSections = new ObservableTitledCollection<BaseCellModel>();

            settingActionSections.Title = MainCaption;
            settingActionSections.Subtitle = SecondaryCaption;

            _visibleCellsInternal = new List<ActionTextCellModel>();

            var assetsLoader = new Melneto.Honeywell.ServiceTool.ViewModels.Graphs.GraphAssetsLoader();

            // The chart cell is added first, so it comes before every action text cell in the
            // visible section.
            chartCell = new WebViewChartCellModel(assetsLoader.GetDHWHtmlData());
            settingActionSections.Items.Add(chartCell);

            // Cells are sorted by type: text cells go to the visible section and are also tracked
            // for image reloads, input parameter cells go to the hidden parameter section, and any
            // other cell type is dropped.
            foreach (var action in actions)
            {
                var actionCell = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), true);

                if (actionCell is ActionTextCellModel)
                {
                    settingActionSections.Items.Add(actionCell);
                    _visibleCellsInternal.Add(actionCell as ActionTextCellModel);
                }
                else if (actionCell is ActionInputParameterCellModel)
                {
                    parameterActionSection.Items.Add(actionCell as ActionInputParameterCellModel);
                }
            }

            var parameterActionSections = new List<ObservableTitledCollection<BaseCellModel>>();
            parameterActionSections.Add(parameterActionSection);

            var visibleActionSections = new List<ObservableTitledCollection<BaseCellModel>>();
            visibleActionSections.Add(settingActionSections);

            SetCellsVisible(visibleActionSections);
            SetCells(parameterActionSections);

            SetVisited();

            // Subscribing after SetCells attaches the handler to the items Cells holds at this
            // point; cells added later are not watched.
            foreach (BaseCellModel item in Cells)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }
        }

        /// <summary>
        /// Starts reading through the parameters setup service; StopComboxCommunication is the
        /// matching call that cancels it.
        /// </summary>
        public void StartReading()
        {
            parametersSetupService.InitializeWithSection(this);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActionInputParameterCellModel.CurrentValue))
            {
                var cell = sender as ActionInputParameterCellModel;

                // Looks up an existing chart line for this parameter, so a line is created only on
                // the first value seen for an id.
                var line = (this.lines.Where(a => a.ParameterId == cell.Parameter.Id)).SingleOrDefault();
                if (line == null)
                {
                    // A parameter with no Unit gets no line, but its value is still passed to
                    // AddPoint below.
                    if (cell.Unit != null)
                        AddLine(cell.Parameter.Id, cell.Title, cell.Unit);
                }

                chartCell.AddPoint(cell.Parameter.Id, cell.CurrentValue.Value);
            }
        }

        private void AddLine(int parameterId, string name, string unitCaption)
        {
            var line = (this.lines.Where(a => a.ParameterId == parameterId)).SingleOrDefault();
            if (line == null)
            {
                var addedLine = new GraphLine() { ParameterId = parameterId, Name = name };
                this.lines.Add(addedLine);
                // The legend joins title and unit, so a cell titled Flow with unit °C adds a line
                // named "Flow [°C]".
                chartCell.AddLine(parameterId, string.Format("{0} [{1}]", name, unitCaption));
            }
        }


        public void StopComboxCommunication()
        {
            parametersSetupService.Cancel();
        }

        public string MainCaption
        {
            get => mainCaption;
            set
            {
                if (string.Equals(mainCaption, value, StringComparison.Ordinal))
                {
                    return;
                }

                mainCaption = value;

                RaisePropertyChanged(() => MainCaption);
            }
        }

        public string SecondaryCaption
        {
            get => secondaryCaption;
            set
            {
                if (string.Equals(secondaryCaption, value, StringComparison.Ordinal))
                {
                    return;
                }

                secondaryCaption = value;

                RaisePropertyChanged(() => SecondaryCaption);
            }
        }

        private void OnMessageReceived(NavigationBackMessage<Comment> obj)
        {
            // Only a return from the comment and photo screen reloads images; back messages from
            // other senders are ignored.
            if (obj.Sender is CommentAndPhotoViewModel)
            {
                foreach (var s in _visibleCellsInternal)
                {
                    s.LoadImages();
                }
            }
        }

        public ObservableFlatteningCollection<TitledCollection<BaseCellModel>, BaseCellModel> CellsVisible
        {
            get =>
                cellsVisible;

            protected set
            {
                if (Equals(cellsVisible, value))
                {
                    return;
                }

                cellsVisible = value;
                RaisePropertyChanged(() => CellsVisible);
            }
        }

        public bool UnregisterRecipes => true;

        /// <summary>
        /// The visible list is flattened into a single collection, with TitleCellModel for section
        /// titles and DHWSubtitleCellModel for subtitles, so the section built in PrepareData shows
        /// MainCaption and SecondaryCaption as its header rows.
        /// </summary>
        protected void SetCellsVisible(IEnumerable<TitledCollection<BaseCellModel>> sections)
        {
            CellsVisible = new AndroidFlatteningCollection<BaseCellModel>(sections)
            {
                TitleItem = title => new TitleCellModel(title),
                SubtitleItem = title => new DHWSubtitleCellModel(title),
            };
        }

    }
}
