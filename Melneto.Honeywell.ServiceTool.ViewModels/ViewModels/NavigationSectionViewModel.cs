/*
 * Steps the user through the sections of one operation in a service report, showing one section
 * view model at a time. Prepare stores the navigation context. Initialize checks the report and
 * operation type ids and then calls PrepareData, which loads the operation log, picks the first
 * unfinished section and builds its view model. The next and previous commands, Back and
 * ChangeSectionViewModel all move by section order and reload the operation log from DomainStorage
 * on each move. The CurrentSectionIndex setter keeps the arrow flags and the "n/m" caption in
 * step, and FinishCommand marks the log finished, saves it and returns to the service report.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Products = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
public class NavigationSectionViewModel : OperationViewModel, IMvxViewModel<OperationContextRequestBy2>
{
	/// <summary>
	/// The 1-based Order of the section on screen, or 0 when PrepareData finds no section.
	/// </summary>
	private int _currentSectionIndex;
	private SectionViewModel sectionViewModel;
	private bool isLeftArrowVisible;
	private bool isRightArrowVisible;
	private bool isFinishArrowVisible;
	private int sectionsCount;
	private string sectionsStatusDescription;

	private IMvxAsyncCommand _nextSectionCommand;
	private IMvxAsyncCommand _previousSectionCommand;
	private IMvxAsyncCommand _finishCommand;

	OperationLog _operationLogModel;

	private IComboxClient _comboxClient;

	private bool enableCloseButton = true;

	/// <summary>
	/// The arrow flags and caption are recomputed only when the index actually changes, so
	/// SectionsCount must already be set. With 3 sections, index 1 hides the left arrow and shows
	/// the right one, while index 3 shows the left arrow, hides the right one, shows finish and
	/// gives "3/3". Any index other than 1, including 0, shows the left arrow.
	/// </summary>
	public int CurrentSectionIndex
	{
		get => _currentSectionIndex;
		set
		{
			if (_currentSectionIndex == value)
			{
				return;
			}

			SetProperty(ref _currentSectionIndex, value);
			// Moving to any section enables the close button again.
			EnableCloseButton = true;
			IsLeftArrowVisible = value != 1;
			IsRightArrowVisible = value < SectionsCount;
			IsFinishArrowVisible = !IsRightArrowVisible && value == SectionsCount;
			SectionsStatusDescription = $"{value}/{SectionsCount}";
		}
	}

	public SectionViewModel CurrentSectionViewModel
	{
		get => sectionViewModel;
		set
		{
			if (object.Equals(sectionViewModel, value))
			{
				return;
			}

			sectionViewModel = value;
			RaisePropertyChanged(() => CurrentSectionViewModel);
		}
	}

	public bool EnableCloseButton
	{
		get => enableCloseButton;
		set
		{
			if (enableCloseButton == value)
			{
				return;
			}

			enableCloseButton = value;
			RaisePropertyChanged(() => EnableCloseButton);
		}
	}

	public bool IsLeftArrowVisible
	{
		get => isLeftArrowVisible;
		set
		{
			if (isLeftArrowVisible == value)
			{
				return;
			}

			isLeftArrowVisible = value;
			// PreviousSectionCommand returns null while the arrow is hidden, so its binding must
			// be refreshed together with the flag.
			RaisePropertyChanged(() => PreviousSectionCommand);
			RaisePropertyChanged(() => IsLeftArrowVisible);
		}
	}

	public bool IsNavigationVisible => SectionsCount > 1;

	public bool IsRightArrowVisible
	{
		get => isRightArrowVisible;
		set
		{
			if (isRightArrowVisible == value)
			{
				return;
			}

			isRightArrowVisible = value;
			// The finish flag and NextSectionCommand both depend on this flag, so they are
			// refreshed with it.
			RaisePropertyChanged(() => IsFinishArrowVisible);
			RaisePropertyChanged(() => NextSectionCommand);
			RaisePropertyChanged(() => IsRightArrowVisible);
		}
	}

	public bool IsFinishArrowVisible
	{
		get => isFinishArrowVisible;
		set
		{
			if (isFinishArrowVisible == value)
			{
				return;
			}

			isFinishArrowVisible = value;
			RaisePropertyChanged(() => IsFinishArrowVisible);
		}
	}

	/// <summary>
	/// The command is built once, on first use while the right arrow is visible, and the getter
	/// returns null otherwise. Running it marks the current section successful before moving to the
	/// next order.
	/// </summary>
	public IMvxAsyncCommand NextSectionCommand
	{
		get
		{
			if (IsRightArrowVisible)
			{
				return _nextSectionCommand ?? (_nextSectionCommand = new MvxAsyncCommand(async () =>
				{
					CurrentSectionViewModel.SetSuccessfulState();
					await ChangeSectionViewModel(CurrentSectionIndex + 1);
				}));
			}

			return null;
		}
	}

	public IMvxAsyncCommand PreviousSectionCommand
	{
		get
		{
			if (IsLeftArrowVisible)
			{
				return _previousSectionCommand ?? (_previousSectionCommand = new MvxAsyncCommand(async () =>
				{
					await ChangeSectionViewModel(CurrentSectionIndex - 1);
				}));
			}

			return null;
		}
	}

	/// <summary>
	/// Marks the operation log finished and saves it before Close navigates back to the service
	/// report.
	/// </summary>
	public IMvxAsyncCommand FinishCommand
	{
		get => _finishCommand ?? (_finishCommand = new MvxAsyncCommand(async () =>
		{
			_operationLogModel.Finished = true;
			DomainStorage.ServiceReports.InsertOrUpdateOperationLog(_operationLogModel);
			await Close();
		}));
	}

	public int SectionsCount
	{
		get => sectionsCount;
		set
		{
			if (sectionsCount == value)
			{
				return;
			}

			sectionsCount = value;
			RaisePropertyChanged(() => IsNavigationVisible);
			RaisePropertyChanged(() => SectionsCount);
		}
	}

	public string SectionsStatusDescription
	{
		get => sectionsStatusDescription;
		set
		{
			if (string.Equals(sectionsStatusDescription, value, StringComparison.Ordinal))
			{
				return;
			}

			sectionsStatusDescription = value;
			RaisePropertyChanged(() => SectionsStatusDescription);
		}
	}

	public NavigationSectionViewModel(IComboxClient comboxClient)
	{
		_comboxClient = comboxClient;
	}

	public void Prepare(OperationContextRequestBy2 parameter)
	{
		OperationContext2 = parameter;
	}

	/// <summary>
	/// Throws ArgumentException when the context still holds -1 for the report id or the operation
	/// type id. The title comes from the operation's localized key, or from a null key when the log
	/// has no operation.
	/// </summary>
	public override async Task Initialize()
	{
		await base.Initialize();

		if (OperationContext2.ReportId == -1)
		{
			throw new ArgumentException(nameof(OperationContext2.ReportId));
		}

		if (OperationContext2.OperationTypeId == -1)
		{
			throw new ArgumentException(nameof(OperationContext2.OperationTypeId));
		}

		PrepareData();
		Title = GetDatabaseLocalizedText(_operationLogModel.Operation?.LocalizedStringKey);
	}

	public async Task CloseSelf()
	{
		await Close();
	}

	/// <summary>
	/// Passes resume on to the shown section so it follows this screen's lifecycle; OnPause does
	/// the same for pause.
	/// </summary>
	protected override void OnResume()
	{
		base.OnResume();
		CurrentSectionViewModel?.Resume();
	}

	protected override void OnPause()
	{
		base.OnPause();
		CurrentSectionViewModel?.Pause();
	}

	/// <summary>
	/// Moves to the section whose Order equals page and ignores any page outside 1..SectionsCount.
	/// The index is set first so the arrows update. The operation log is then reloaded from storage
	/// so the section's saved log is current. The section is taken from that log, or from the
	/// operation's definition if no log exists yet.
	/// </summary>
	internal async Task ChangeSectionViewModel(int page)
	{
		if (page > SectionsCount || page <= 0)
		{
			return;
		}

		CurrentSectionIndex = page; _operationLogModel = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);
		SectionLog sectionLogModel = _operationLogModel.SectionLogs.FirstOrDefault(s => s.Section.Order == page);
		Products.Section section = sectionLogModel?.Section ?? _operationLogModel.Operation.Sections.FirstOrDefault(s => s.Order == page);

		// Before leaving an online section that asks for it, this stops its combox traffic and
		// unregisters recipes behind a loading dialog. The finally block closes the dialog even if
		// unregistering throws.
		if (CurrentSectionViewModel is IOnlineOperation online && online.UnregisterRecipes)
		{
			IDialog dialog = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().LoadingDialogAsync();
			try
			{
				online.StopComboxCommunication();
				await _comboxClient.UnregisterRecipes();
			}
			finally
			{
				dialog.Close();
			}
		}

		SetCurrentSectionViewModel(sectionLogModel, section);
	}

	/// <summary>
	/// Resumes where the user left off, taking the first section log that is not both visited and
	/// successful, else the first log, else the section with order 1, else any section. Only
	/// top-level sections, those with no parent, are counted. SectionsCount is set before
	/// CurrentSectionIndex because the index setter reads it.
	/// </summary>
	private void PrepareData()
	{
		if (DomainStorage == null)
		{
			throw new InvalidOperationException();
		}
		_operationLogModel = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);

		SectionLog sectionLogModel = _operationLogModel.SectionLogs?.FirstOrDefault(s => !s.Successful || !s.Visited) ?? _operationLogModel.SectionLogs?.FirstOrDefault();
		Products.Section section = sectionLogModel?.Section ?? _operationLogModel.Operation.Sections.FirstOrDefault(s => s.Order == 1) ?? _operationLogModel.Operation.Sections.FirstOrDefault();

		SectionsCount = _operationLogModel.Operation.Sections.Count(s => s.ParentSectionId == null);
		CurrentSectionIndex = section?.Order ?? 0;

		SetCurrentSectionViewModel(sectionLogModel, section);
	}

	/// <summary>
	/// With no section, a bare SectionViewModel is shown. A section with no log first gets a new
	/// unvisited, unsuccessful log saved to storage, so every typed view model below receives a
	/// stored log.
	/// </summary>
	private void SetCurrentSectionViewModel(SectionLog sectionLogModel, Products.Section section)
	{
		if (section == null)
		{
			CurrentSectionViewModel = new SectionViewModel(null, null, OperationContext2, true);
			return;
		}

		if (sectionLogModel == null)
		{
			sectionLogModel = new SectionLog
			{
				SectionId = section.Id,
				Visited = false,
				Successful = false,
				OperationLogId = _operationLogModel.Id,
				OperationLog = DomainStorage.ServiceReports.GetOperationLog(_operationLogModel.Id)
			};

			DomainStorage.ServiceReports.InsertOrUpdateSectionLog(sectionLogModel);
		}

		// Picks the view model by section type, and types not listed fall back to a generic
		// SectionViewModel. MBRSave gets no log, while MaintenanceConnect and
		// MaintenanceDataLogging are also given this navigator.
		switch (section.SectionType)
		{
			case SectionType.Dialog:
				CurrentSectionViewModel = new DialogSectionViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.ParameterSetup:
				CurrentSectionViewModel = new ParameterSectionViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MBRSave:
				CurrentSectionViewModel = new MBRParameterSetupSaveViewModel(section, OperationContext2);
				break;
			case SectionType.MaintenanceConnect:
				CurrentSectionViewModel = new SkippableConnectionViewModel(this, section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceReport:
				// The report section receives the action logs that the operation's other sections
				// recorded for the report's own actions.
				sectionLogModel.ActionLogs = LoadReportActionLogs(section, sectionLogModel.Id);
				CurrentSectionViewModel = new MaintenanceReportViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.ErrorHistory:
				CurrentSectionViewModel = new ErrorHistoryViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceParametrization:
				CurrentSectionViewModel = new MaintenanceParametersSectionViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceDataLogging:
				CurrentSectionViewModel = new DataLoggingMainViewModel(this, section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceCombustionCheck:
				CurrentSectionViewModel = new CombustionCheckViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceDHWCheck:
			case SectionType.MaintenanceDHWCheckFlowTempSetpoint:
				CurrentSectionViewModel = new DHWCheckViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.Documents:
				CurrentSectionViewModel = new DocumentsViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceOTCCheck:
				CurrentSectionViewModel = new OTCCheckViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceErrorHistory:
				CurrentSectionViewModel = new MaintenanceErrorHistoryViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.MaintenanceBoilerHistory:
				CurrentSectionViewModel = new MaintenanceBoilerHistoryViewModel(section, sectionLogModel, OperationContext2);
				break;
			case SectionType.Graph:
				CurrentSectionViewModel = new GraphViewModel(section, sectionLogModel, OperationContext2);
				// Graph sections hide the connection status bar.
				ConnectionStatusBarVisible = false;
				break;
			default:
				CurrentSectionViewModel = new SectionViewModel(section, sectionLogModel, OperationContext2, true);
				break;
		}
	}

	/// <summary>
	/// Looks up the actions mapped to the section, then walks every other section log of the loaded
	/// operation log and skips the one with sectionLogId. It collects each action log whose
	/// ActionId is among those actions. For example, if the section maps actions 4 and 7 and
	/// another section logged action 7, that action log is returned.
	/// </summary>
	private List<ActionLog> LoadReportActionLogs(Products.Section section, int sectionLogId)
	{
		IEnumerable<int> ids = section.SectionActionMaps.Select(x => x.ActionId);
		List<Products.Action> actions = DomainStorage.ServiceReports.GetActions(ids);

		List<ActionLog> toRemove = new();
		foreach (SectionLog currentSectionLog in _operationLogModel.SectionLogs)
		{
			if (currentSectionLog.Id == sectionLogId)
			{
				continue;
			}

			foreach (ActionLog actionLog in currentSectionLog.ActionLogs)
			{
				if (actions.Count(item => item.Id == actionLog.ActionId) > 0)
				{
					toRemove.Add(actionLog);
				}
			}
		}

		return toRemove;
	}

	/// <summary>
	/// Back goes to the previous section while the left arrow is shown; on the first section it
	/// closes the operation.
	/// </summary>
	public async void Back()
	{
		if (IsLeftArrowVisible)
		{
			PreviousSectionCommand?.Execute();
			return;
		}

		await Close();
	}
}
