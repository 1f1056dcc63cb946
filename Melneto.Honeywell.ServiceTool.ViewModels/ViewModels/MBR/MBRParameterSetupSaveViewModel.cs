/*
 * Shows a parent section whose child sections the user picks through a radio-button dialog, and
 * saves a snapshot of the parameters from every child section. PrepareData must run first: it
 * deserializes the dialog settings from section.Data, builds one SectionViewModel per child
 * ordered by Order, and makes the first one current. Cells always reads through the current
 * section. The dialog, OnResume and OnPause start or cancel the parameters setup service for that
 * section. OnSave cancels updates, snapshots all input cells with progress shown in a dialog, puts
 * this instance in Cache and navigates to the saved screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DialogModels;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross.Commands;
using MvvmCross;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Newtonsoft.Json;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class MBRParameterSetupSaveViewModel : SectionViewModel, IComboxConnectionWatcher
    {
        private IMvxAsyncCommand _dialogClickCommand;
        private IMvxAsyncCommand _saveCommand;

        private SectionViewModel _currentSectionViewModel;
        private List<SectionViewModel> _sections;
        private List<ServiceReportParameter> _serviceReportParameters;

        private Models.DialogModels.DialogData _dialogSectionData;

        private int _selectedItem;

        /// <summary>
        /// Hides the base command. It is created on first read, which happens when PrepareDialog
        /// binds it to the dialog cell.
        /// </summary>
        public new IMvxAsyncCommand DialogClickCommand
        {
            get => _dialogClickCommand ??= new MvxAsyncCommand(OnDialogClick);
            private set
            {
                if (Equals(_dialogClickCommand, value))
                    return;

                _dialogClickCommand = value;
                RaisePropertyChanged(() => DialogClickCommand);
            }
        }

        public IMvxAsyncCommand SaveCommand
        {
            get => _saveCommand;
            private set
            {
                if (Equals(_saveCommand, value))
                    return;

                _saveCommand = value;
                RaisePropertyChanged(() => SaveCommand);
            }
        }

        /// <summary>
        /// Delegates to the current section, so it is valid only after PrepareData has set a
        /// non-null current section, which requires at least one child section.
        /// </summary>
        public override ObservableFlatteningCollection<TitledCollection<BaseCellModel>, BaseCellModel> Cells => CurrentSectionViewModel.Cells;

        protected readonly IUserInteractionProvider _userInteractionProvider;
        protected readonly IParametersSetupService _parametersSetupService;
        protected readonly IParametersSnapshotService _parametersSnapshotService;

        public SectionViewModel CurrentSectionViewModel
        {
            get => _currentSectionViewModel;
            private set
            {
                if (Equals(_currentSectionViewModel, value))
                    return;

                _currentSectionViewModel = value;

                // Cells is derived from the current section, so the change is raised for it as
                // well, letting the view rebind to the new section's cells.
                RaisePropertyChanged(() => Cells);
                RaisePropertyChanged(() => CurrentSectionViewModel);
            }
        }

        public List<SectionViewModel> Sections
        {
            get => _sections;
            private set
            {
                if (Equals(_sections, value))
                    return;

                _sections = value;
                RaisePropertyChanged(() => Sections);
            }
        }

        /// <summary>
        /// Filled by OnSave; it travels with this instance, which OnSave stores in Cache.
        /// </summary>
        public List<ServiceReportParameter> SavedServiceReportParameters
        {
            get => _serviceReportParameters;
            private set
            {
                if (Equals(_serviceReportParameters, value))
                    return;

                _serviceReportParameters = value;
                RaisePropertyChanged(() => SavedServiceReportParameters);
            }
        }

        /// <summary>
        /// Its token is passed to the snapshot call in OnSave.
        /// </summary>
        protected readonly CancellationTokenSource _cancellationTokenSource;

        public MBRParameterSetupSaveViewModel(Section section, OperationContextRequestBy2 context) : base(section, default, context, true)
        {
            Title = GetLocalizedString("Title");

            // Services come from the MvvmCross IoC container rather than through constructor
            // parameters.
            _userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
            _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();
            _parametersSnapshotService = Mvx.IoCProvider.Resolve<IParametersSnapshotService>();

            _cancellationTokenSource = new CancellationTokenSource();

            SaveCommand = new MvxAsyncCommand(OnSave);
        }

        private async Task OnDialogClick()
        {
            // Items follow the order of Sections, so the returned index maps directly onto that
            // list. _selectedItem starts at 0 and preselects the last choice.
            int? result =
                await _userInteractionProvider.RadioButtonsDialogAsync(
                    Sections
                        .Select(x => new ResetRadioItem { Title = GetDatabaseLocalizedText(x.SectionModel.TitleLocalizedStringKey) })
                        .Cast<Providers.RadioItem>()
                        .ToList(),
                    LocalizedStrings.GetString("Ok"),
                    LocalizedStrings.GetString("Cancel"),
                    GetDatabaseLocalizedText(_dialogSectionData.DialogTitleLocalizedStringKey),
                    _selectedItem);

            // A null or negative result counts as no choice, and the current section stays as it
            // was.
            if (result == null || result < 0)
                return;

            _selectedItem = result.Value;

            CurrentSectionViewModel = Sections.ElementAt(_selectedItem);

            // The setup service is restarted on the newly chosen section so it works on that
            // section's cells.
            await _parametersSetupService.InitializeWithSection(CurrentSectionViewModel);
        }

        private async Task OnSave()
        {
            var dialog = await _userInteractionProvider.FirmwareFileCheckDialogAsync();

            dialog.Title = LocalizedStrings.GetString("SavingParametersTitle");

            var listener = Mvx.IoCProvider.Resolve<IProgressBatchListener>();

            // The title is rewritten on every property change of the listener, formatted with
            // Progress and TotalCount (for example 3 and 10).
            listener.PropertyChanged += (sender, e) =>
            {
                dialog.Title = string.Format(LocalizedStrings.GetString("SavingParametersProgress"), listener.Progress, listener.TotalCount);
            };

            List<ActionInputParameterCellModel> allCells = new List<ActionInputParameterCellModel>();

            // Cells are gathered from every child section, not only the current one, so the
            // snapshot covers all of them.
            foreach (var section in Sections)
            {
                allCells.AddRange(_parametersSetupService.SelectCells(section));
            }

            try
            {
                // Wait for any parameters update task to finish before saving
                await Task.Run(() => { _parametersSetupService.Cancel(); });

                // Cancel runs via Task.Run, and this step starts only after it has returned.
                SavedServiceReportParameters =
                    await _parametersSnapshotService.TakeParametersSnapshot(allCells.Select(x => x.Parameter).ToList(), listener, _cancellationTokenSource.Token);
            }
            catch (UIException ex)
            {
                // The earlier Cancel stopped the setup service, so it is restarted on the current
                // section before the message is shown and the user stays on this screen.
                await _parametersSetupService.InitializeWithSection(CurrentSectionViewModel);

                dialog.Close();

                await _userInteractionProvider.MessageAsync(ex.Message);

                return;
            }

            dialog.Close();

            // The instance is cached before navigation, together with the saved parameters.
            Cache.Put(Cache.mbrParameterSetupSaveViewModel, this);

            await _navigationService.Navigate<MBRParametersSavedViewModel, OperationContextRequestBy2>(OperationContext2);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The returned task is not awaited, so OnResume returns before initialization
            // finishes.
            _parametersSetupService.InitializeWithSection(CurrentSectionViewModel);
        }

        protected override void OnPause()
        {
            base.OnPause();

            _parametersSetupService.Cancel();
        }

        public override void PrepareData(Section section, SectionLog sectionLogModel)
        {
            _dialogSectionData = JsonConvert.DeserializeObject<Models.DialogModels.DialogData>(section.Data);

            // JsonConvert returns null for input such as the JSON literal null; preparation then
            // stops with ArgumentNullException.
            if (_dialogSectionData == null)
                throw new ArgumentNullException(nameof(_dialogSectionData));

            // Must follow deserialization, because the dialog cell is built from
            // _dialogSectionData.
            PrepareDialog();

            Sections = new List<SectionViewModel>();

            // Sorting by Order fixes the positions that the dialog indices refer to.
            foreach (var childrenSectionModel in section.ChildrenSections.OrderBy(x => x.Order))
                Sections.Add(new SectionViewModel(childrenSectionModel, sectionLogModel, OperationContext2));

            // Null when there are no child sections.
            CurrentSectionViewModel = Sections.FirstOrDefault();
        }

        private void PrepareDialog()
        {
            DialogCellModel = new ActionDialogDropDownCellModel(_dialogSectionData);
            DialogCellModel.OnClickCommand = DialogClickCommand;
        }
    }
}
