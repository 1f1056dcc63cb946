/*
 * Success page shown after an end-device firmware update. Its Close is overridden to navigate to
 * the end-device versions page with the same operation context, which builds a fresh device list
 * and reads firmware from the devices again.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
	public class MBRFirmwareUpdateSuccessfullViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
	{
		private IMvxAsyncCommand _closeCommand;
		public IMvxAsyncCommand CloseCommand => _closeCommand ??= new MvxAsyncCommand(async () => await Close());

		public MBRFirmwareUpdateSuccessfullViewModel()
		{
			Title = GetLocalizedString(nameof(Title));
		}


		public void Prepare(OperationContextRequestBy2 param)
		{
			OperationContext2 = param;
		}

		/// <summary>
		/// Every call to Close, including CloseCommand, navigates forward to the versions page.
		/// </summary>
		public override async Task Close()
		{
			await _navigationService.Navigate<MBREndDeviceVersionsViewModel, OperationContextRequestBy2>(OperationContext2);
		}
	}
}
