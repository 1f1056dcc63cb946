/*
 * Shows parameter cells built from the section of an earlier save page and lets the user paste
 * stored values into them. The constructor pops the save page's view model from Cache and builds
 * one titled cell collection from its section. OnResume then loads values through the parameters
 * setup service behind a progress dialog, and FilterCells drops cells that EqualCells matches
 * unless they are permanent input cells. PasteCommand resets the cells from the snapshot service's
 * last snapshot and filters again. Both a successful paste and FinishCommand move to the completed
 * page with the context given to Prepare.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DialogModels;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Newtonsoft.Json;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using Cache = Melneto.Honeywell.ServiceTool.ViewModels.Helpers.Cache;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public partial class MBRParameterSetupLoadViewModel : ParameterSectionViewModel, IComboxConnectionWatcher, 
        MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
    {
        /// <summary>
        /// Gets the value of the command that is used to paste parameters.
        /// </summary>
        private IMvxAsyncCommand _pasteCommand;
        private IMvxAsyncCommand _finishCommand;
        private IMvxAsyncCommand _onDialogClickCommand;
        private List<ServiceReportParameter> _savedServiceReportParameters;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IParametersSetupService _parametersSetupService;
        private readonly IParametersSnapshotService _parametersSnapshotService;
        private readonly IProgressBatchListener _progressBatchListener;
        
        public IMvxAsyncCommand PasteCommand
        {
            get => _pasteCommand;
            private set => SetProperty(ref _pasteCommand, value);
        }
        
        public IMvxAsyncCommand FinishCommand
        {
            get => _finishCommand;
            private set => SetProperty(ref _finishCommand, value);
        }

        public IMvxAsyncCommand OnDialogClickCommand
        {
            get => _onDialogClickCommand;
            private set => SetProperty(ref _onDialogClickCommand, value);
        }

        /// <summary>
        /// The single collection handed to SetCells. PrepareParameters fills it, and FilterCells
        /// removes cells from it in place.
        /// </summary>
        private ObservableTitledCollection<BaseCellModel> _internalCells;
        private DialogData _dialogSectionData;

        public List<ServiceReportParameter> SavedServiceReportParameters
        {
            get => _savedServiceReportParameters;
            private set => SetProperty(ref _savedServiceReportParameters, value);
        }
        
        public MBRParameterSetupLoadViewModel(
            IUserInteractionProvider userInteractionProvider, 
            IParametersSetupService parametersSetupService,
            IParametersSnapshotService parametersSnapshotService,
            IProgressBatchListener listener) : base(null, null, null)
        {
            Title = GetLocalizedString("Title");
            // The save page's view model must already be cached under this key, because its
            // SectionModel and SectionLogModel feed PrepareParameters directly.
            MBRParameterSetupSaveViewModel mbrParameterSaveViewModel = Cache.Pop<MBRParameterSetupSaveViewModel>(Cache.mbrParameterSetupSaveViewModel);
            // Runs before the injected services are assigned. PrepareParameters does not use those
            // fields, only DomainStorage and ActionCellFactory.
            PrepareParameters(mbrParameterSaveViewModel.SectionModel, mbrParameterSaveViewModel.SectionLogModel);
            _userInteractionProvider = userInteractionProvider;
            _parametersSetupService = parametersSetupService;
            _parametersSnapshotService = parametersSnapshotService;
            _progressBatchListener = listener;
            SelectCommand = null;
            PasteCommand = new MvxAsyncCommand(OnPaste);
            FinishCommand = new MvxAsyncCommand(OnFinish);
            
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            OperationContext2 = param;
        }

        private async Task OnFinish()
        {
            await _navigationService.Navigate<MBROperationCompletedViewModel, OperationContextRequestBy2>(OperationContext2);
        }
        
        private async Task OnPaste()
        {
            var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();
            dialog.Title = LocalizedStrings.GetString("PastingParametersTitle");
            // A separately resolved listener is used here rather than _progressBatchListener. Its
            // handler writes Progress and TotalCount into the localized title format each time a
            // property changes.
            var listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();
            listener.PropertyChanged += (sender, e) =>
            {
                dialog.Title = string.Format(LocalizedStrings.GetString("PastingParametersProgress"), 
                    listener.Progress, listener.TotalCount);
            };
            
            try
            {
                // Resets this section's cells from the last snapshot held by the snapshot service,
                // reporting progress to the listener above.
                await _parametersSetupService.ResetAllCellsFromParameters(new []{ this },
                    _parametersSnapshotService.LastSnapshot, listener);
                
            }
            catch (Exception)
            {
                // On any exception the section is re-initialized through the service, the dialog
                // is closed and an error is shown. The method then returns without filtering or
                // navigating, so the user stays on this page.
                await _parametersSetupService.InitializeWithSection(this);
                dialog.Close();
                await _userInteractionProvider.MessageAsync(LocalizedStrings.GetString("WritingParametersErrorMessage"));
                return;
                
            }
            // After a successful paste the cells are filtered again before the dialog closes and
            // the completed page opens.
            FilterCells();
            dialog.Close();

            await _navigationService.Navigate<MBROperationCompletedViewModel, OperationContextRequestBy2>(OperationContext2);
        }
        
        /// <summary>
        /// Left empty; the cells for this page come from PrepareParameters, which the constructor
        /// calls with the cached save page's section.
        /// </summary>
        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
        }
        
        public void PrepareParameters(Section section, SectionLog sectionLogModel)
        {
            // section.Data holds the dialog's JSON. If it deserializes to null,
            // ArgumentNullException stops construction.
            _dialogSectionData = JsonConvert.DeserializeObject<DialogData>(section.Data);
            if (_dialogSectionData == null)
            {
                throw new ArgumentNullException(nameof(_dialogSectionData));
            }
            DialogCellModel = new ActionDialogDropDownCellModel(_dialogSectionData);
            DialogCellModel.OnClickCommand = OnDialogClickCommand;

            _internalCells = new ObservableTitledCollection<BaseCellModel>();

            // Get all actions from sections
            var visitedActionIds = new List<int>();
            // Action ids come from the action maps of every child section. The sequence is passed
            // to GetActions without removing duplicates.
            var actionIds = section.ChildrenSections.SelectMany(x => x.SectionActionMaps).Select(x => x.ActionId);
            var actions = DomainStorage.ServiceReports.GetActions(actionIds);
            foreach (var action in actions)
            {
                // visitedActionIds holds ids already added as compare cells under an expandable
                // cell, so a later action with the same id is skipped. For example, with actions 1
                // (expandable, listing 2 and 3), 2, 3 and 4 in that order: action 1 adds compare
                // cells for 2 and 3 and marks them visited, 2 and 3 are then skipped, and 4 adds
                // its own commissioning cell, giving cells 2, 3, 4.
                if (visitedActionIds.Any(i => i == action.Id)) continue;

                var commissioningCell = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning,
                    sectionLogModel), true);
                if (commissioningCell is ActionExpandableCellModel actionExpandableCell)
                {
                    if (actionExpandableCell.ActionIds.Any())
                    {
                        foreach (var id in actionExpandableCell.ActionIds)
                        {
                            if (actions.Any(a => a.Id == id))
                            {
                                // Each listed id found among the loaded actions becomes a Saved
                                // compare cell added flat to _internalCells. Listed ids that were
                                // not loaded are ignored.
                                var resetCell = ActionCellFactory.GetCompareCell(new ActionParameterCellInitializer(
                                    actions.FirstOrDefault(a => a.Id == id),
                                    DomainStorage, ParameterSectionType.Saved));
                                visitedActionIds.Add(id);
                                _internalCells.Items.Add(resetCell);
                            }
                        }
                    }
                }
                else if (commissioningCell is ActionHeaderCellModel header)
                {
                    // A header cell only supplies the collection title and is never added; if
                    // several headers appear, the last one sets the title.
                    _internalCells.Title = header.Title;
                    continue;
                }

                // The expandable cell itself is never added; only the child compare cells created
                // above are.
                if (!(commissioningCell is ActionExpandableCellModel))
                {
                    _internalCells.Items.Add(commissioningCell);
                }
            }

            SetCells(new TitledCollection<BaseCellModel>[] { _internalCells });
        }
        
        /// <summary>
        /// Async void lifecycle override. On every resume it shows a loading dialog, loads the
        /// section through the service with the injected listener, filters the cells and closes the
        /// dialog.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            
            var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();
            dialog.Title = LocalizedStrings.GetString("LoadingParametersTitle");
            // A new handler is attached on every resume, and each one updates that resume's dialog
            // title with Progress and TotalCount.
            _progressBatchListener.PropertyChanged += (sender, e) =>
            {
                dialog.Title = string.Format(LocalizedStrings.GetString("LoadingParametersProgress"), 
                    _progressBatchListener.Progress, _progressBatchListener.TotalCount);
            };

            await _parametersSetupService.InitializeWithSection(this, _progressBatchListener);
            FilterCells();
            dialog.Close();
            
            // When filtering leaves nothing in the collection, the page finishes by itself through
            // FinishCommand, which navigates to the completed page.
            if (_internalCells.Any() == false)
            {
                FinishCommand.Execute();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Pausing the page calls Cancel on the setup service that OnResume and OnPaste use.
            _parametersSetupService.Cancel();
        }

        private void FilterCells()
        {
            // The cells that SelectCells returns for this section are filtered with EqualCells.
            // The Where is lazy, so each Contains call below runs that filter again.
            var cells = _parametersSetupService.SelectCells(this);
            var newCells = cells.Where(EqualCells);

            foreach (var cell in _internalCells.Items.ToList())
            {
                // Inside an expandable cell, a matched child is removed unless it is an
                // ActionInputParameterCellModel whose IsPermanent is true. An expandable cell left
                // with no children is removed as well. Looping over ToList copies lets items be
                // removed during the loop.
                if (cell is ActionExpandableCellModel actionExpandableCellModel)
                {
                    foreach (var actionCell in actionExpandableCellModel.Cells.ToList())
                    {
                        if (newCells.Contains(actionCell) && (actionCell as ActionInputParameterCellModel)?.IsPermanent != true)
                        {
                            actionExpandableCellModel.Cells.Remove(actionCell);
                        }
                    }

                    if (actionExpandableCellModel.Cells.Any() == false)
                    {
                        _internalCells.Items.Remove(actionExpandableCellModel);
                    }
                }

                else
                {
                    // Every other cell must be an ActionInputParameterCellModel, or this cast
                    // throws InvalidCastException. It is removed only when it is matched and not
                    // permanent.
                    var actionInputParameterCellModel = (ActionInputParameterCellModel) cell;
                    if (newCells.Contains(actionInputParameterCellModel))
                    {
                        if (actionInputParameterCellModel.IsPermanent != true)
                        {
                            _internalCells.Items.Remove(cell);
                        }
                    }
                }
            }

            // The filtered collection is passed to SetCells again, the same way PrepareParameters
            // does after building it.
            SetCells(new TitledCollection<BaseCellModel>[] { _internalCells });
        }
    }
}
