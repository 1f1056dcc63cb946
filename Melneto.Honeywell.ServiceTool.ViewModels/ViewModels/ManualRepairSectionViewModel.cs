/*
 * Runs a manual repair walkthrough as a stack of section view models, and the last entry is the
 * section shown on screen. Prepare stores the operation context and resets the section id to -1.
 * Initialize then checks both context ids before PrepareData picks the starting section and its
 * log. Later sections arrive through navigation-back messages and are pushed on top; these are
 * only received between OnResume and OnPause. Back pops one entry, or closes the screen when a
 * single section remains.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ManualRepairSectionViewModel : OperationViewModel, IMvxViewModel<OperationContextRequestBy2>
    {
        private int _sectionId;
        private ObservableCollection<SectionViewModel> _sectionViewModelQueue;
        private OperationLog _operationLogModel;
        private MvxSubscriptionToken _loadToken;
        private readonly IMvxMessenger _mvxMessenger;
        public int SectionId
        {
            get => _sectionId;
            set
            {
                if (_sectionId == value)
                    return;

                _sectionId = value;
                RaisePropertyChanged(nameof(SectionId));
            }
        }
        /// <summary>
        /// The current section is the end of the queue, so the most recently pushed section is
        /// shown; this is null when the queue is empty.
        /// </summary>
        public SectionViewModel CurrentSectionViewModel => SectionViewModelQueue.LastOrDefault();

        public ObservableCollection<SectionViewModel> SectionViewModelQueue
        {
            get => _sectionViewModelQueue;
            private set
            {
                if (Equals(_sectionViewModelQueue, value))
                    return;

                _sectionViewModelQueue = value;
                RaisePropertyChanged(nameof(CurrentSectionViewModel));
                RaisePropertyChanged(nameof(SectionViewModelQueue));
            }
        }

        public ManualRepairSectionViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
            SectionViewModelQueue = new ObservableCollection<SectionViewModel>();
            // Every push or pop changes the last element, so this handler notifies
            // CurrentSectionViewModel listeners. The setter only does that when the whole
            // collection is replaced.
            SectionViewModelQueue.CollectionChanged +=
                (sender, e) => RaisePropertyChanged(nameof(CurrentSectionViewModel));
        }

        public void Prepare(OperationContextRequestBy2 param)
        {
            // -1 means no explicit section, because PrepareData only looks a section up by id when
            // the id is greater than zero.
            SectionId = -1;
            OperationContext2 = param;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // -1 is the unset value for both ids, and either one stops Initialize before any data
            // is read.
            if (OperationContext2.ReportId == -1)
                throw new ArgumentException("ReportId");

            if (OperationContext2.OperationTypeId == -1)
                throw new ArgumentException("OperationTypeId");
             
            PrepareData(SectionId);
        }
        protected override void OnResume()
        {
            base.OnResume();
            // The handler is only active while the screen is resumed, because OnPause disposes
            // this token.
            _loadToken = _mvxMessenger.Subscribe<NavigationBackMessage<ActionNavigationModel>>(OnMessageReceived);
            CurrentSectionViewModel?.Resume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _loadToken?.Dispose();
            _loadToken = null;
            CurrentSectionViewModel?.Pause();
        }

        public async void Back()
        {
            // With three sections stacked, Back removes index 2 and the section at index 1 becomes
            // current through the CollectionChanged handler; with one left, the screen closes
            // instead.
            if (SectionViewModelQueue.Count > 1)
            {
                SectionViewModelQueue.RemoveAt(SectionViewModelQueue.Count - 1);
            }
            else
            {
                await Close();
            }
        }
        public override async Task Close()
        {
            await base.Close();
        }

        private void PrepareData(int sectionId)
        {
            if (DomainStorage == null)
            {
                throw new InvalidOperationException();
            }
            _operationLogModel = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);
            // Resumes at the first log that is unsuccessful or unvisited. If every log is both
            // successful and visited, the first log is used, and the result is null when there are
            // no logs.
            SectionLog sectionLogModel = _operationLogModel.SectionLogs?.FirstOrDefault(s => !s.Successful || !s.Visited) ??
                        _operationLogModel.SectionLogs?.FirstOrDefault();

            Section section = null;
            if (sectionId>0)
            {
                section = DomainStorage.ServiceReports.GetSection(sectionId);
            }
            // The section is chosen in this order: one looked up by a positive id, then the chosen
            // log's section, then the operation section with Order 1, then the first operation
            // section.
            section ??=
                        sectionLogModel?.Section ??
                        _operationLogModel.Operation.Sections.FirstOrDefault(s => s.Order == 1) ??
                        _operationLogModel.Operation.Sections.FirstOrDefault();
                        
            SetCurrentSectionViewModel(sectionLogModel,section );
        }
        private void SetCurrentSectionViewModel(SectionLog sectionLogModel, Section section )
        {
            
            if (section == null)
            {
                SectionViewModelQueue.Add(new SectionViewModel(section, sectionLogModel, OperationContext2, true));
                return;
            }

            // A section with no log gets a new unvisited, unsuccessful log tied to the current
            // operation log, and it is stored before the view model receives it.
            if (sectionLogModel==null)
            {
                sectionLogModel = new SectionLog()
                {
                    SectionId = section.Id,
                    Visited = false,
                    Successful = false,
                    OperationLogId = _operationLogModel.Id,
                    OperationLog = DomainStorage.ServiceReports.GetOperationLog(_operationLogModel.Id)
                };
                DomainStorage.ServiceReports.InsertOrUpdateSectionLog(sectionLogModel);
            }
         

            SectionViewModelQueue.Add(new SectionViewModel(section, sectionLogModel, OperationContext2, true));
            // The null-section branch above returns before this line and leaves Title unchanged.
            Title = CurrentSectionViewModel.Title;
        }
        private void OnMessageReceived(NavigationBackMessage<ActionNavigationModel> obj)
        {
            // Only messages whose sender is an ActionNavigationModel push a section. Passing a
            // null log makes SetCurrentSectionViewModel create and store a new log for
            // NextSectionId.
            if (obj.Sender is ActionNavigationModel model)
            {
                SetCurrentSectionViewModel(null, DomainStorage.ServiceReports.GetSection(model.NextSectionId));
            }
        }
    }
}
