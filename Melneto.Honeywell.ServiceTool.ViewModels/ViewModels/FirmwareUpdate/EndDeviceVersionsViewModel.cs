/*
 * Shows, for each end device of the boiler on a service report, its current firmware, the latest
 * known firmware and its release notes, and an install button when a latest firmware record
 * exists. Prepare stores the operation context, and Initialize then uses it to load the devices,
 * make sure a section log exists and pick the section. PrepareData builds one titled collection
 * per device. The latest-firmware text is filled in at once, while the current version and CRC are
 * read from the device by a background task that overwrites a "Loading" placeholder. OnResume
 * rebuilds the whole list so that device values are read again.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;

public class EndDeviceVersionsViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<OperationContextRequestBy2>
{
		/// <summary>
		/// Set by Initialize; OnResume checks it for null so it does not rebuild the list before
		/// the first initialization.
		/// </summary>
		private Section _sectionModel;

    private readonly IComboxClient _comboxClient;
		
    /// <summary>
    /// Materialized once in Initialize with ToList, so each rebuild in PrepareData walks the same
    /// devices without querying storage again.
    /// </summary>
    private IList<EndDevice> _endDevices;

    public EndDeviceVersionsViewModel(IComboxClient comboxClient)
    {
        _comboxClient = comboxClient;
        Title = GetLocalizedString("Title");
    }

    protected override void OnResume()
    {
        base.OnResume();
        // Rebuilding creates new cells and starts new background reads, so current versions shown
        // after returning to this screen come from fresh device reads.
        if (_sectionModel != null)
        {
            PrepareData(_sectionModel);
        }
    }

    public void Prepare(OperationContextRequestBy2 param)
    {
        OperationContext2 = param;
    }
    public override async Task Initialize()
    {
        await base.Initialize();
        // A value of -1 marks a context field that was never set, so Initialize stops before any
        // storage lookup.
        if (OperationContext2.ReportId == -1)
        {
            throw new ArgumentException("ReportId");
        }
        if (OperationContext2.OperationTypeId == -1)
        {
            throw new ArgumentException("OperationTypeId");
        }
        Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.Boiler boiler = DomainStorage.ServiceReports.GetServiceReportDetail(OperationContext2.ReportId).Boiler;
        _endDevices = DomainStorage.Boilers.GetBoilerEndDevices(boiler.Id).ToList();
        Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.OperationLog operationLogByTypeId = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);
        Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.SectionLog sectionLog = operationLogByTypeId.SectionLogs.FirstOrDefault();
        // An existing section log decides the section; without one, the operation's first section
        // is used.
        Section section = sectionLog?.Section ?? operationLogByTypeId.Operation.Sections.FirstOrDefault();
        SetCurrentSectionViewModel(operationLogByTypeId, sectionLog, section);
        _sectionModel = section;
        PrepareData(section);
    }
    private void PrepareData(Section sectionModel)
		{
			List<ObservableTitledCollection<BaseCellModel>> list = new List<ObservableTitledCollection<BaseCellModel>>();
			// Each device gets its own collection, so the list holds one section per device in
			// storage order.
			foreach (EndDevice endDevice in _endDevices)
			{
				EndDeviceFirmware latestFirmware = DomainStorage.Boilers.GetEndDeviceLatestFirmware(endDevice.Id);
				Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Parameter versionCheckParameter = DomainStorage.ServiceReports.GetParameter(endDevice.CurrentFirmwareVersionParameterId);
				Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Parameter crcCheckParameter = DomainStorage.ServiceReports.GetParameter(endDevice.CurrentFirmwareCRCParameterId);
				// The three subtitles are current firmware, latest firmware and release notes, in
				// that order; the index reads below depend on this order. The latest cell shows
				// "NotAvailable" when the version is blank, otherwise "Loading" until it is
				// replaced below.
				ObservableTitledCollection<BaseCellModel> section = new ObservableTitledCollection<BaseCellModel>(endDevice.Name, new SubtitleModel(GetLocalizedString("CurrentFirmware"), LocalizedStrings.GetString("Loading")), new SubtitleModel(GetLocalizedString("LatestFirwmare"), LocalizedStrings.GetString(string.IsNullOrWhiteSpace(latestFirmware?.Version) ? "NotAvailable" : "Loading")), new SubtitleModel(GetLocalizedString("ReleaseNotes"), (latestFirmware?.ReleaseNotesLocalizedStringKey != null) ? GetDatabaseLocalizedText(latestFirmware.ReleaseNotesLocalizedStringKey) : "-"));
				
                if (latestFirmware != null)
				{
					// The command captures latestFirmware, so the install screen gets the file and
					// version of this device's record.
					section.Items.Add(new ButtonCellModel(GetLocalizedString("InstallUpdate"), new MvxAsyncCommand(async delegate
					{
						await _navigationService.Navigate<InstallFirmwareViewModel, InstallFirmwareViewModel.Parameter>(new InstallFirmwareViewModel.Parameter
						{
							FirmwareFile = latestFirmware.File,
							FirmwareVersion = latestFirmware.Version,
							Context = OperationContext2            
						});
					}))
					{
						IsLeftAligned = true
					});
					// Versions match when their dot-decimal forms are equal; SingleOrDefault
					// throws if two enum choices match the same version.
					string latestVersionNameKey = versionCheckParameter?.ParameterValueEnum?.ParameterValueEnumChoices?.SingleOrDefault((Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.ParameterValueEnumChoice x) => x.Value.DotDecimal() == latestFirmware.FirmwareVersion.DotDecimal())?.NameLocalizedStringKey;
					// With no localized name, the raw dot-decimal version is shown.
					string latestVersionText = string.IsNullOrEmpty(latestVersionNameKey) ? latestFirmware.FirmwareVersion.DotDecimal() : GetDatabaseLocalizedText(latestVersionNameKey);
                ((SubtitleModel)section.ElementAt(1)).Subtitle = !string.IsNullOrWhiteSpace(latestFirmware.CRC)
                    ? string.Format(GetLocalizedString("FirmwareVersionWithCRCParam"), latestVersionText, latestFirmware.CRC)
                    : string.Format(GetLocalizedString("FirmwareVersionParam"), latestVersionText);
                }
            // The task is not awaited, so every section is added and SetCells runs before any
            // device read finishes.
            Task.Run(async delegate
				{
                SubtitleModel currentFirmwareCell = (SubtitleModel)section.ElementAt(0);

						// Without a read recipe the device cannot be queried, so the cell shows
						// "NotAvailable" instead of keeping "Loading".
						if (versionCheckParameter?.ComRecipe == null)
						{
							currentFirmwareCell.Subtitle = LocalizedStrings.GetString("NotAvailable");
							return;
						}

                    // Only the first item of the returned tuple is used; a null value means the
                    // read gave no result.
                    ComboxValue value = (await _comboxClient.GetValueByRecipe<ComboxValue>(versionCheckParameter?.ComRecipe?.ToComboxRecipe())).Item1;
					if (value == null)
					{
						currentFirmwareCell.Subtitle = LocalizedStrings.GetString("NotAvailable");
						return;
					}

                    string currentVersionValue = TranslateFirmwareVersionToEnumValue(value, versionCheckParameter);

						if (crcCheckParameter != null)
						{
							// A null CRC value falls through to the version-only text below.
							ComboxValue crcCheckValue = (await _comboxClient.GetValueByRecipe<ComboxValue>(crcCheckParameter?.ComRecipe?.ToComboxRecipe())).Item1;
							if (crcCheckValue != null)
							{
							// The CRC is shown as uppercase hex padded to four digits, e.g. 4660
							// becomes "1234" and 255 becomes "00FF".
							currentFirmwareCell.Subtitle = string.Format(GetLocalizedString("FirmwareVersionWithCRCParam"), currentVersionValue, ((uint)crcCheckValue.Value).ToString("X4"));
							return;
							}
						}
						
                    currentFirmwareCell.Subtitle = string.Format(GetLocalizedString("FirmwareVersionParam"), currentVersionValue);
				});
				
                list.Add(section);
			}
			SetCells(list);
		}
		private void SetCurrentSectionViewModel(Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.OperationLog operationLog, Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.SectionLog sectionLog, Section section)
		{
			// An existing section log is left unchanged. A new one starts unvisited and
			// unsuccessful and is linked to the operation log.
			if (sectionLog == null)
			{
				sectionLog = new Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.SectionLog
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
        /// The raw value is parsed into a version string, for example "1.2". It is then checked
        /// against the parameter's enum choices by dot-decimal form. When a choice has a name key,
        /// the localized name is returned; otherwise the parsed string is returned.
        /// </summary>
        private string TranslateFirmwareVersionToEnumValue(ComboxValue versionValue, Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Parameter parameter)
		{
			string currentVersionValue = FirmwareVersion.Parse(versionValue).ToString();

			string text = parameter?.ParameterValueEnum?.ParameterValueEnumChoices?.SingleOrDefault((Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.ParameterValueEnumChoice x) => x.Value.DotDecimal() == currentVersionValue.DotDecimal())?.NameLocalizedStringKey;
			if (!string.IsNullOrEmpty(text))
			{
				return GetDatabaseLocalizedText(text);
			}
			return currentVersionValue;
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

			public string CurrentFirmwareVersionRecipeKey { get; set; }
		}

		private class LatestFirmwareInfo
		{
			public string LatestFirmwareVersionTitle { get; set; }

			public string LatestFirmwareVersion { get; set; }
		}
}
