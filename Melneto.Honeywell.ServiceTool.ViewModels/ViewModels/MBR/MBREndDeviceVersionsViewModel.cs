/*
 * Shows one titled section for each end device of the report's boiler, with rows for current
 * firmware, latest firmware and release notes, plus an install button when a latest firmware
 * record exists. Prepare stores the operation context. Initialize uses that context to load the
 * boiler's end devices and the operation log, makes sure a section log exists, and then builds the
 * cells. OnResume rebuilds them once Initialize has set the section. The current-firmware row
 * starts as Loading, and a background task reading the device's version and CRC through the combox
 * client overwrites it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
	public class MBREndDeviceVersionsViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
	{
		/// <summary>
		/// Created in the constructor. After its navigation finishes it sets itself to null through
		/// SetProperty, so a bound view sees the property become null.
		/// </summary>
		private IMvxAsyncCommand _skipCommand;
		public IMvxAsyncCommand SkipCommand
		{
			get => _skipCommand;
			set => SetProperty(ref _skipCommand, value);
		}

		/// <summary>
		/// Set only by Initialize, so OnResume rebuilds the cells only after Initialize has run.
		/// </summary>
		private Logic.Contracts.Domain.Entities.Products.Section _sectionModel;
		private readonly IComboxClient _comboxClient;
		/// <summary>
		/// Filled by Initialize and iterated by PrepareData, so PrepareData needs Initialize to
		/// have run first.
		/// </summary>
		IList<EndDevice> _endDevices;

		public MBREndDeviceVersionsViewModel(IComboxClient comboxClient)
		{
			_comboxClient = comboxClient;
			Title = GetLocalizedString(nameof(Title));

			SkipCommand = new MvxAsyncCommand(async () =>
			{
				await _navigationService.Navigate<MBRParameterSetupLoadViewModel, OperationContextRequestBy2>(OperationContext2);
				SkipCommand = null;
			});
		}

		/// <summary>
		/// Initialize reads ReportId and OperationTypeId from this context, so it must be stored
		/// before Initialize runs.
		/// </summary>
		public void Prepare(OperationContextRequestBy2 param)
		{
			OperationContext2 = param;
		}

		/// <summary>
		/// Rebuilding starts new device reads, so returning to this page shows the firmware the
		/// device reports now.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			if (_sectionModel != null)
			{
				PrepareData(_sectionModel);
			}
		}

		public override async Task Initialize()
		{
			await base.Initialize();
			var boiler = DomainStorage.ServiceReports.GetServiceReportDetail(OperationContext2.ReportId).Boiler;
			_endDevices = DomainStorage.Boilers.GetBoilerEndDevices(boiler.Id).ToList();
			var operationLog = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);

			var sectionLog = operationLog.SectionLogs.FirstOrDefault();
			// Uses the section of the first existing section log, or the operation's first section
			// when no log exists yet.
			_sectionModel = sectionLog?.Section ?? operationLog.Operation.Sections.FirstOrDefault();
			SetCurrentSectionViewModel(operationLog, sectionLog, _sectionModel);

			PrepareData(_sectionModel);
		}

		/// <summary>
		/// Inserts a new log only when none exists, marked neither visited nor successful. An
		/// existing log is left unchanged.
		/// </summary>
		private void SetCurrentSectionViewModel(OperationLog operationLog, SectionLog sectionLog, Logic.Contracts.Domain.Entities.Products.Section section)
		{
			if (sectionLog == null)
			{
				sectionLog = new SectionLog
				{
					SectionId = section.Id,
					Visited = false,
					Successful = false,
					OperationLogId = operationLog.Id
				};

				DomainStorage.ServiceReports.InsertOrUpdateSectionLog(sectionLog);
			}
		}

		/// <summary>
		/// Each section holds items in a fixed order: index 0 is current firmware, 1 is latest
		/// firmware, 2 is release notes, and the optional button follows. The ElementAt(0) and
		/// ElementAt(1) casts below rely on that order.
		/// </summary>
		private void PrepareData(Logic.Contracts.Domain.Entities.Products.Section sectionModel)
		{
			var sections = new List<ObservableTitledCollection<BaseCellModel>>();

			foreach (var ed in _endDevices)
			{
				var latestFirmware = DomainStorage.Boilers.GetEndDeviceLatestFirmware(ed.Id);

				var versionCheckParameter =
					DomainStorage.ServiceReports.GetParameter(ed.CurrentFirmwareVersionParameterId);

				var crcCheckParameter = DomainStorage.ServiceReports
					.GetParameter(ed.CurrentFirmwareCRCParameterId);

				// The latest row shows NotAvailable when there is no firmware record or its
				// version is blank, and otherwise Loading until it is overwritten below. Release
				// notes fall back to "-" when there is no key.
				var section = new ObservableTitledCollection<BaseCellModel>
					(ed.Name,
						new SubtitleModel(GetLocalizedString("CurrentFirmware"), LocalizedStrings.GetString(nameof(LocalizedStrings.Loading))),
						new SubtitleModel(GetLocalizedString("LatestFirwmare"), LocalizedStrings.GetString(string.IsNullOrWhiteSpace(latestFirmware?.Version) ? nameof(LocalizedStrings.NotAvailable) : nameof(LocalizedStrings.Loading))),
						new SubtitleModel(GetLocalizedString("ReleaseNotes"), latestFirmware?.ReleaseNotesLocalizedStringKey != null ? GetDatabaseLocalizedText(latestFirmware.ReleaseNotesLocalizedStringKey) : "-"));

				if (latestFirmware != null)
				{
					// The button passes the latest firmware's file and version, together with the
					// current context, to the install page.
					section.Items.Add(new ButtonCellModel(GetLocalizedString(nameof(UpdateEndDevice.InstallUpdate)),
						new MvxAsyncCommand(async () =>
						{
							var firmwareParam = new MBRInstallFirmwareViewModel.Parameter
							{
								FirmwareFile = latestFirmware.File,
								FirmwareVersion = latestFirmware.Version,
								Context = OperationContext2
							};
							await _navigationService.Navigate<MBRInstallFirmwareViewModel, MBRInstallFirmwareViewModel.Parameter>(firmwareParam);
						})) { IsLeftAligned = true });

					// Compares dotted-decimal forms to find the enum choice for the latest
					// version. SingleOrDefault throws if more than one choice matches.
					var latestVersionNameKey = versionCheckParameter?.ParameterValueEnum?.ParameterValueEnumChoices
						?.SingleOrDefault(x => x.Value.DotDecimal() == latestFirmware.FirmwareVersion.DotDecimal())?.NameLocalizedStringKey;

					// Uses the choice's localized name when a match exists, otherwise the
					// dotted-decimal version. The subtitle then adds the CRC when the record has a
					// non-blank one.
					string version = string.IsNullOrEmpty(latestVersionNameKey) ? latestFirmware.FirmwareVersion.DotDecimal() : GetDatabaseLocalizedText(latestVersionNameKey);

					((SubtitleModel)section.ElementAt(1)).Subtitle = !string.IsNullOrWhiteSpace(latestFirmware.CRC)
						? string.Format(GetLocalizedString(nameof(UpdateEndDevice.FirmwareVersionWithCRCParam)),
							version, latestFirmware.CRC)
						: string.Format(GetLocalizedString(nameof(UpdateEndDevice.FirmwareVersionParam)), version);
				}

				// Not awaited: the section is added and SetCells runs at once, and this task fills
				// row 0 whenever the device answers. Each device has its own task, so answers can
				// arrive in any order.
				Task.Run(async () =>
				{
					if (versionCheckParameter?.ComRecipe != null)
					{
						// Item1 of the returned tuple is the value. A null value leads to
						// NotAvailable.
						var comboxValue =  (await _comboxClient.GetValueByRecipe<ComboxValue>(versionCheckParameter?.ComRecipe?.ToComboxRecipe(), default)).Item1;

						if (comboxValue != null)
						{
							var displayValue = TranslateFirmwareVersionToEnumValue(comboxValue, versionCheckParameter);

							if (crcCheckParameter != null)
							{
								// The CRC is shown as uppercase hex padded to at least four
								// digits, for example 0xAB becomes "00AB" and 0x1A2B becomes
								// "1A2B". A missing CRC value falls back to the version-only
								// format.
								var crcValue = (await _comboxClient.GetValueByRecipe<ComboxValue>(crcCheckParameter?.ComRecipe?.ToComboxRecipe(), default)).Item1;

								if (crcValue != null)
								{
									((SubtitleModel)section.ElementAt(0)).Subtitle =
										string.Format(GetLocalizedString(nameof(UpdateEndDevice.FirmwareVersionWithCRCParam)),
											displayValue, ((uint)crcValue.Value).ToString("X4"));
								}
								else
								{
									((SubtitleModel)section.ElementAt(0)).Subtitle =
										string.Format(
											GetLocalizedString(nameof(UpdateEndDevice.FirmwareVersionParam)),
											displayValue);
								}
							}
							else
							{
								((SubtitleModel)section.ElementAt(0)).Subtitle =
									string.Format(GetLocalizedString(nameof(UpdateEndDevice.FirmwareVersionParam)),
										displayValue);
							}
						}
						else
						{
							((SubtitleModel)section.ElementAt(0)).Subtitle =
								LocalizedStrings.GetString(nameof(LocalizedStrings.NotAvailable));
						}
					}
					else
					{
						((SubtitleModel)section.ElementAt(0)).Subtitle =
							LocalizedStrings.GetString(nameof(LocalizedStrings.NotAvailable));
					}
				});

				sections.Add(section);
			}
			// Passes in the whole list of freshly built sections, one per end device.
			SetCells(sections);
		}

		/// <summary>
		/// Parses the raw device value with FirmwareVersion.Parse and converts it to dotted
		/// decimal. It then looks for a parameter enum choice with the same dotted value and
		/// returns that choice's localized name, or the dotted string when there is no match or no
		/// parameter.
		/// </summary>
		private string TranslateFirmwareVersionToEnumValue(ComboxValue versionValue,
			Logic.Contracts.Domain.Entities.Products.Parameter parameter)
		{
			var currentVersionValue = FirmwareVersion.Parse(versionValue).DotDecimal();
			var displayCurrentValue = parameter?.ParameterValueEnum?.ParameterValueEnumChoices
				?.SingleOrDefault(x => x.Value.DotDecimal() == currentVersionValue.DotDecimal())?.NameLocalizedStringKey;

			if (!string.IsNullOrEmpty(displayCurrentValue))
			{
				return GetDatabaseLocalizedText(displayCurrentValue);
			}


			return (currentVersionValue);
		}


		private class FirmwareInfo
		{
			public string DeviceName { get; set; }
			public CurrentFirmwareInfo CurrentFirmwareInfo { get; set; }
			public LatestFirmwareInfo LatestFirmwareInfo { get; set; }
			public string ReleaseNotesText { get; set; }
			public string FirmwareFileName { get; set; }
		}

		private class CurrentFirmwareInfo
		{
			public string CurrentFirmwareVersionTitle { get; set; }
			public int CurrentFirmwareVersionParameterId { get; set; }
		}

		private class LatestFirmwareInfo
		{
			public string LatestFirmwareVersionTitle { get; set; }
			public string LatestFirmwareVersion { get; set; }
		}
	}
}
