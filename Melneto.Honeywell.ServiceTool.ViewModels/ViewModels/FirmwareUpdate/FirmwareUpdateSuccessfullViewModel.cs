/*
 * Shows the successful-update screen for the stored operation context. Its close command, created
 * once on first access, only closes this view model, and the finish text comes from localization.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;

public class FirmwareUpdateSuccessfullViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
{
	private IMvxAsyncCommand _closeCommand;

	public IMvxAsyncCommand CloseCommand
	{
		get
		{
			return _closeCommand ?? (_closeCommand = new MvxAsyncCommand(async delegate
			{
				await Close();
			}));
		}
	}

	public string FinishButtonText => GetLocalizedString("Finish");

	public FirmwareUpdateSuccessfullViewModel()
	{
		Title = GetLocalizedString("Title");
	}

	public void Prepare(OperationContextRequestBy2 param)
	{
		OperationContext2 = param;
	}
}
