/*
 * Failure page shown after an end-device firmware update, with commands to email support, close,
 * or try the reflash again. Each command is created lazily on first access and reused afterwards.
 * Close keeps a loading dialog open while the reflash service ends its warning interface, then
 * closes the dialog and the page. Reflash-again only closes the page and leaves the warning
 * interface alone.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
	public class MBRFirmwareUpdateFailedViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
	{	
		private IMvxAsyncCommand _sendEmailCommand;

		public IMvxAsyncCommand SendEmailCommand => _sendEmailCommand ??= new MvxAsyncCommand(async () =>
		{
			// The editor is prefilled with the localized text for that key.
			await _userInteractionProvider.ShowEmailEditor(GetLocalizedString("[SuppportMail]"));
		});
		private IMvxAsyncCommand _closeCommand;

		public IMvxAsyncCommand CloseCommand => _closeCommand ??= new MvxAsyncCommand(async () =>
		{
			var dialog = await _userInteractionProvider.LoadingDialogAsync();
			// Awaited before the dialog and page close, so the page stays until the reflash
			// service call returns.
			await _reflashService.EndWarningInterface();
			dialog.Close();
			await Close();
		});

		private IMvxAsyncCommand _reflashAgainCommand;

		/// <summary>
		/// Unlike CloseCommand, this skips EndWarningInterface and only returns to the previous
		/// page.
		/// </summary>
		public IMvxAsyncCommand ReflashAgainCommand => _reflashAgainCommand ??= new MvxAsyncCommand(async () =>
		{
			await Close();
		});

		private readonly IUserInteractionProvider _userInteractionProvider;
		private readonly EndDeviceReflashService _reflashService;

		public MBRFirmwareUpdateFailedViewModel(IUserInteractionProvider userInteractionProvider, EndDeviceReflashService reflashService)
		{
			_userInteractionProvider = userInteractionProvider;
			_reflashService = reflashService;
			Title = GetLocalizedString(nameof(Title));
		}

		/// <summary>
		/// Stores the operation context for the base class to use.
		/// </summary>
		public void Prepare(OperationContextRequestBy2 param)
		{
			OperationContext2 = param;
		}
	}
}
