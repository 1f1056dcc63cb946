/*
 * Shows the failed-update screen for the current operation context and offers three commands. Each
 * command is created on first access and cached in its field. Reflash again sends the same context
 * to the programming-cable install screen. Close shows a loading dialog while the reflash service
 * ends its warning interface, then closes the dialog and this view model. Send email opens the
 * email editor with an address taken from a localization key.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross.Commands;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;

public class FirmwareUpdateFailedViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
{
	private IMvxAsyncCommand _sendEmailCommand;
	private IMvxAsyncCommand _closeCommand;
	private IMvxAsyncCommand _reflashAgainCommand;
	private readonly IUserInteractionProvider _userInteractionProvider;
	private readonly EndDeviceReflashService _reflashService;

	public IMvxAsyncCommand ReflashAgainCommand
	{
		get
		{
			return _reflashAgainCommand ?? (_reflashAgainCommand = new MvxAsyncCommand(async delegate
			{
				await _navigationService.Navigate<ProgrammingCableInstallViewModel, OperationContextRequestBy2>(OperationContext2);
			}));
		}
	}

	public IMvxAsyncCommand CloseCommand
	{
		get
		{
			return _closeCommand ?? (_closeCommand = new MvxAsyncCommand(async delegate
			{
				// The dialog stays open for the whole time EndWarningInterface is awaited and is
				// closed only after it completes, before the view model itself closes.
				IDialog dialog = await _userInteractionProvider.LoadingDialogAsync();
				await _reflashService.EndWarningInterface();
				dialog.Close();
				await Close();
			}));
		}
	}

	public IMvxAsyncCommand SendEmailCommand
	{
		get
		{
			return _sendEmailCommand ?? (_sendEmailCommand = new MvxAsyncCommand(async delegate
			{
				// Only the recipient is given; the two null arguments leave the other editor
				// fields unfilled.
				await _userInteractionProvider.ShowEmailEditor(GetLocalizedString("[SuppportMail]"), null, null);
			}));
		}
	}

	public string ReflashAgainButtonText => GetLocalizedString("ReflashAgain");

	public string CloseButtonText => GetLocalizedString("Close");

	public FirmwareUpdateFailedViewModel(IUserInteractionProvider userInteractionProvider, EndDeviceReflashService reflashService)
	{
		_userInteractionProvider = userInteractionProvider;
		_reflashService = reflashService;
		Title = GetLocalizedString("Title");
	}

	public void Prepare(OperationContextRequestBy2 param)
	{
		OperationContext2 = param;
	}
}
