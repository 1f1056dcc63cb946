/*
 * Base class for operation screens that holds the navigation context and resolves domain storage
 * and a connection status model from the IoC container. Close returns to the service report. The
 * connection-changed event is registered on resume and deregistered on pause, so a screen listens
 * only while it is active.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Navigation;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
public abstract class OperationViewModel : DomainViewModelBase
{

	private OperationContextRequestBy2 _operationContext2;
	public OperationContextRequestBy2 OperationContext2
	{
		get => _operationContext2;
		set
		{
			if (object.Equals(_operationContext2, value))
			{
				return;
			}

			// DefaultParameterSetId is read from the context, so its binding is refreshed along
			// with the context.
			_operationContext2 = value;
			RaisePropertyChanged(() => DefaultParameterSetId);
			RaisePropertyChanged(() => OperationContext2);
		}
	}

	protected event Action OnDefaultParameterSetChanged;

	/// <summary>
	/// A value of -1 means the set has not been loaded, so the getter fetches the boiler's default
	/// set and stores it in the context. The setter saves a changed value for the boiler and raises
	/// OnDefaultParameterSetChanged, but it notifies bindings even when the value is unchanged.
	/// </summary>
	public int DefaultParameterSetId
	{
		get
		{
			if (OperationContext2.DefaultParameterSetId == -1)
			{
				OperationContext2.DefaultParameterSetId = DomainStorage.Boilers.GetDefaultParameterSetForBoiler(OperationContext2.BoilerId);
			}

			return OperationContext2.DefaultParameterSetId;
		}

		set
		{
			if (OperationContext2.DefaultParameterSetId != value)
			{
				OperationContext2.DefaultParameterSetId = value;
				DomainStorage.Boilers.UpdateDefaultParameterSetForBoiler(OperationContext2.BoilerId, value);
				OnDefaultParameterSetChanged?.Invoke();
			}

			RaisePropertyChanged(() => DefaultParameterSetId);
		}
	}

	public ConnectionStatusModel ConnectionStatusModel { get; } = null;

	public bool ConnectionStatusBarVisible
	{
		// The bar is shown only when it is requested and a status model exists.
		get => connectionStatusBarVisible && ConnectionStatusModel != null;
		set
		{
			if (connectionStatusBarVisible == value)
			{
				return;
			}

			connectionStatusBarVisible = value;
			RaisePropertyChanged(() => ConnectionStatusBarVisible);
		}
	}


	private bool connectionStatusBarVisible = true;
	protected OperationViewModel()
		: base(Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>())
	{
		ConnectionStatusModel = new ConnectionStatusModel(this, Mvx.IoCProvider.Resolve<IComboxClient>(), Mvx.IoCProvider.Resolve<IMvxNavigationService>());
	}

	protected override void OnResume()
	{
		base.OnResume();

		ConnectionStatusModel?.RegisterConnectionChangedEvent();
	}

	protected override void OnPause()
	{
		base.OnPause();

		ConnectionStatusModel?.DeregisterConnectionChangedEvent();
	}

	/// <summary>
	/// Instead of only closing, this navigates to ServiceReportViewModel for the context's report
	/// id.
	/// </summary>
	public override async Task Close()
	{
		ServiceReportViewModel.Parameter navigationParameter = new()
		{
			ServiceId = OperationContext2.ReportId
		};

		await _navigationService.Navigate<ServiceReportViewModel, ServiceReportViewModel.Parameter>(navigationParameter);
	}
}
