/*
 * Builds a PDF service report from stored report data and writes it either into a scoped-storage
 * document tree or into a reports folder under the temp path. RestorePDF reloads the snapshot
 * parameters, boiler history and errors from storage and groups the errors by operation. It then
 * calls CreatePDFReport, which runs CreatePDFReportTask on the thread pool. That task stores its
 * inputs and the loaded report and boiler detail in instance fields, and the private builders read
 * those fields, so the builders depend on the task having set them first and concurrent calls on
 * one instance share them. Sections are added in this order: boiler info, owner info unless
 * reduced information is configured, operation items, error tables, parameter snapshot, boiler
 * history, then documents.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Models;
using Melneto.Honeywell.ServiceTool.PDFRender;
using MvvmCross;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Services;

public class PDFReportService : IPDFReportService
{
	private readonly IServiceToolDomainStorage _domainStorage;
	private readonly ISettingsStorageService _settingsStorage;
	private readonly IFileSystemService _fileSystemService;
	private readonly IComboxRepiceParser _comboxRepiceParser;
	private readonly IBlobStoreService _blobStoreService;
	private readonly IScopedStorageService _scopedStorageService;

	/// <summary>
	/// Per-call state. CreatePDFReportTask sets it at its start, the private builders read it, and
	/// each new call overwrites it.
	/// </summary>
	private ServiceReport _serviceReport;
	private BoilerDetail _boilerDetail;
	private List<ServiceReportParameter> _snapshot;
	private List<RuntimeErrorStatus> _errors;
	private List<ServiceReportBoilerHistoryParameter> _boilerHistory;
	/// <summary>
	/// Filled on the first read of HasReducedInformations and never reset, so it stays fixed for
	/// the lifetime of the instance.
	/// </summary>
	private bool? _hasReducedInformations;

	/// <summary>
	/// A new binder is created on every access, keyed by this type's name; GetLocalizedString reads
	/// texts through it.
	/// </summary>
	public MvvmCross.Localization.IMvxLanguageBinder LocalizedTextSource
		=> new MvvmCross.Localization.MvxLanguageBinder("", GetType().Name);

	public PDFReportService(IServiceToolDomainStorage domainStorage,
									ISettingsStorageService settingsStorage,
									IFileSystemService fileSystemService,
									IComboxRepiceParser comboxRepiceParser,
									IBlobStoreService blobStoreService,
									IScopedStorageService scopedStorageService)
	{
		_domainStorage = domainStorage;
		_settingsStorage = settingsStorage;
		_fileSystemService = fileSystemService;
		_comboxRepiceParser = comboxRepiceParser;
		_blobStoreService = blobStoreService;
		_scopedStorageService = scopedStorageService;
	}

	public async Task RestorePDF(int serviceReportId, string reportName)
	{
		var dbParams = _domainStorage.ServiceReports.GetServiceReportParameters(serviceReportId);

		// Errors are grouped by OperationId so that each operation's actual and historic errors
		// can be paired below.
		var actualErrors = _domainStorage.ServiceReports.GetServiceReportActualErrors(serviceReportId).GroupBy(x => x.OperationId).ToDictionary(g => g.Key, g => g.ToList());
		var historyErrors = _domainStorage.ServiceReports.GetServiceReportErrorHistory(serviceReportId).GroupBy(x => x.OperationId).ToDictionary(g => g.Key, g => g.ToList());
		var boilerHistoryParams = _domainStorage.ServiceReports.GetServiceReportBoilerHistoryParameters(serviceReportId);
		// Takes the union of operation ids from both groups, and an id missing from one group gets
		// an empty list for that group. For example, actual keys {3,5} and history keys {5,7} give
		// entries 3, 5 and 7, in first-seen order.
		var errorsList = actualErrors.Keys.Concat(historyErrors.Keys).Distinct()
				.Select(x => new RuntimeErrorStatus
				{
					ActualErrors = actualErrors.GetValueOrDefault2(x, []),
					HistoryErrors = historyErrors.GetValueOrDefault2(x, []),
					OperationId = x
				}).ToList();
		await CreatePDFReport(serviceReportId, reportName, dbParams, boilerHistoryParams, errorsList);
	}

	public async Task CreatePDFReport(int serviceReportId, string reportName,
											List<ServiceReportParameter> snapshot = null,
											List<ServiceReportBoilerHistoryParameter> boilerHistory = null,
											List<RuntimeErrorStatus> errors = null)
	{
		// Runs the whole build on the thread pool, so the synchronous storage reads and PDF
		// building stay off the caller's thread.
		await Task.Run(async () => await CreatePDFReportTask(serviceReportId, reportName, snapshot, boilerHistory, errors));
	}

	public async Task CreatePDFReportTask(int serviceReportId, string reportName,
											List<ServiceReportParameter> snapshot = null,
											List<ServiceReportBoilerHistoryParameter> boilerHistory = null,
											List<RuntimeErrorStatus> errors = null)
	{
		// GetReportItems reads these fields; a null list makes it skip that section.
		_snapshot = snapshot;
		_errors = errors;
		_boilerHistory = boilerHistory;
		// The report must exist, because BoilerId is read from it on the next line.
		_serviceReport = _domainStorage.ServiceReports.GetServiceReportDetail(serviceReportId);
		_boilerDetail = _domainStorage.Boilers.GetBoilerDetailById(_serviceReport.BoilerId);

		// Creates the document with a title and a subtitle. The subtitle is the finish time
		// converted to local time and formatted with the localized DateFormat pattern, or the
		// literal INVALID when the report is unfinished.
		var document = PDFRender.PDFRender.Create
		(
			GetLocalizedString("Report"),
			_serviceReport.Finished ? _serviceReport.FinishedAt.ToLocalTime().ToString(GetLocalizedString("DateFormat")) : "INVALID"
		);
		document.AddHeader(GetLocalizedString("BoilerInfo"));

		document.AddGrid(GetBoilerInfo());

		if (!HasReducedInformations)
		{
			document.AddHeader(GetLocalizedString("OwnersInfo"));
			document.AddGrid(GetOwnersInfo());
		}

		var items = await GetReportItems();
		// Each item may carry any mix of header, subheader, texts and table. Null or empty parts
		// are skipped, and null texts are written as empty strings.
		foreach (PDFReportItem item in items)
		{
			if (item.Header != null)
				document.AddHeader(item.Header);
			if (item.SubHeader != null)
				document.AddSubHeader(item.SubHeader);
			if (item.Texts != null && item.Texts.Count > 0)
				foreach (var text in item.Texts)
					document.AddText(text ?? "");
			if (item.Table != null && item.Table.Count > 0)
				document.AddTable(item.Table);
		}
		// The documents section always comes after every report item.
		await RenderDocuments(document);

		if (_scopedStorageService.UseScopedStorage())
		{
			var uriFolder = await _scopedStorageService.GetDocumentTree(existingOnly: false);
			// Without a document tree nothing is written and the method returns quietly.
			if (uriFolder is null)
				return;

			// Any file with the same name is deleted first, so that CreateFile makes a fresh file.
			if (_fileSystemService.IsFileExists(uriFolder, reportName))
			{
				_fileSystemService.DeleteFile(uriFolder, reportName);
			}

			string destinationFileUri = _fileSystemService.CreateFile(uriFolder, reportName, "application/pdf");

			// The PDF is saved into memory and rewound to the start before being copied to the
			// stream opened for the new file's URI.
			using (var ms = new MemoryStream())
			{
				document.Save(ms); 
				ms.Seek(0, SeekOrigin.Begin);
				using var filestr = _fileSystemService.OpenWriteStreamFromUri(destinationFileUri);
				await ms.CopyToAsync(filestr);
			}
		}
		else
		{
			// Without scoped storage, the file goes to the temp reports path and replaces any
			// existing file.
			string reportPath = await GetPDFReportPath(reportName);
			if (_fileSystemService.IsFileExists(reportPath))
			{
				_fileSystemService.DeleteFile(reportPath);
			}
			using Stream stream = _fileSystemService.OpenWriteStream(reportPath);
			document.Save(stream);
		}
	}

	public async Task RenderDocuments(IPDFDocument document)
	{
		document.AddHeader(GetLocalizedString("Documents"));

		// Only the first CollectionOfDocuments operation log is used, and the document-log
		// comments of all its sections are flattened into one sequence. The result is null when
		// there are no operation logs, no such operation or no section logs.
		var documentsCollection = _serviceReport.OperationLogs?.FirstOrDefault(x => x.Operation.OperationType == OperationType.CollectionOfDocuments)?
						.SectionLogs?.Select(x => x.DocumentLog).SelectMany(x => x.Comments);
		// Only a null result adds the placeholder text; an empty sequence still adds an empty
		// collection.
		if (documentsCollection is null)
		{
			document.AddText(GetLocalizedString("NoDocumentsAdded"));
			return;
		}
		var pdfImageCollection = new List<PDFImageCollectionCellModel>();
		foreach (var item in documentsCollection)
		{
			var model = new PDFImageCollectionCellModel
			{
				Comment = item.Text
			};

			if (item.Photos.AnyOrNull())
			{
				// Each photo is read by name from the Documents blob store, one at a time in
				// order, and its raw bytes are attached to the comment's cell.
				foreach (var photo in item.Photos)
				{
					var imageData = await _blobStoreService.ReadAllBytes(BlobStorageMode.Documents, photo.Name);
					model.Images.Add(imageData);
				}
			}
			pdfImageCollection.Add(model);
		}

		document.AddCollection(pdfImageCollection);
	}

	/// <summary>
	/// Follows the same storage choice as CreatePDFReportTask. It checks the document tree when
	/// scoped storage is used, and the temp reports path otherwise.
	/// </summary>
	public async Task<bool> IsPDFAvailable(string fileName)
	{
		if (_scopedStorageService.UseScopedStorage())
		{
			var uriFolder = await _scopedStorageService.GetDocumentTree(existingOnly: false);
			return uriFolder != null && _fileSystemService.IsFileExists(uriFolder, fileName);
		}

		string pdfPath = await GetPDFReportPath(fileName);
		return _fileSystemService.IsFileExists(pdfPath);
	}

	/// <summary>
	/// Brand, type and nickname are always listed. The type uses its localized database text when a
	/// localization key is set, and its plain name otherwise.
	/// </summary>
	private List<PDFGridCellModel> GetBoilerInfo()
	{
		var result = new List<PDFGridCellModel>
		{
			new()
			{
				Title = GetLocalizedString("Brand"),
				Text = _serviceReport.Boiler.BoilerType.BoilerBrand.Name
			},
			new()
			{
				Title = GetLocalizedString("Type"),
				Text = string.IsNullOrEmpty(_serviceReport.Boiler.BoilerType.NameLocalizedKey) ? _serviceReport.Boiler.BoilerType.Name : GetDatabaseLocalizedText(_serviceReport.Boiler.BoilerType.NameLocalizedKey)
			},
			new ()
			{
				Title = GetLocalizedString("Nickname"),
				Text =  _serviceReport.Boiler.Name
			}
		};

		// With reduced information only a Note row is added; otherwise SerialNumber, City and
		// Address rows are added.
		if (HasReducedInformations)
		{
			result.Add(new()
			{
				Title = GetLocalizedString("Note"),
				Text = _boilerDetail.BoilerNote
			});
		}
		else
		{
			result.Add(new()
			{
				Title = GetLocalizedString("SerialNumber"),
				Text = _serviceReport.Boiler.SerialNumber
			});
			result.Add(new()
			{
				Title = GetLocalizedString("City"),
				Text = _boilerDetail.BoilerCity
			});
			result.Add(new()
			{
				Title = GetLocalizedString("Address"),
				Text = _boilerDetail.BoilerNote
			});
		}

		return result;
	}

	/// <summary>
	/// Returns an empty list under reduced information, a case the caller already skips. The
	/// country and phone-country rows use null-conditional access, so a missing country gives a
	/// null cell text.
	/// </summary>
	private List<PDFGridCellModel> GetOwnersInfo()
	{
		var result = new List<PDFGridCellModel>();

		if (!HasReducedInformations)
		{
			result.Add(new()
			{
				Title = GetLocalizedString("FullName"),
				Text = _boilerDetail.ClientName
			});
			result.Add(new()
			{
				Title = GetLocalizedString("Address"),
				Text = _boilerDetail.ClientAddress
			});
			result.Add(new()
			{
				Title = GetLocalizedString("City"),
				Text = _boilerDetail.ClientCity
			});
			result.Add(new()
			{
				Title = GetLocalizedString("Country"),
				Text = _boilerDetail.ClientAddressCountry?.Name
			});
			result.Add(new()
			{
				Title = GetLocalizedString("PostalCode"),
				Text = _boilerDetail.ClientPostCode
			});
			result.Add(new()
			{
				Title = GetLocalizedString("CountryCode"),
				Text = _boilerDetail.ClientPhoneCountry?.Name
			});
			result.Add(new()
			{
				Title = GetLocalizedString("PhoneNumber"),
				Text = _boilerDetail.ClientPhoneNumber
			});
			result.Add(new()
			{
				Title = GetLocalizedString("Email"),
				Text = _boilerDetail.ClientEmail
			});
			result.Add(new()
			{
				Title = GetLocalizedString("BusinessID"),
				Text = _boilerDetail.ClientBusinessId
			});
			result.Add(new()
			{
				Title = GetLocalizedString("VATNumber"),
				Text = _boilerDetail.ClientVatNumber
			});
		}

		return result;
	}

	/// <summary>
	/// Builds the items in stages: one item per operation log, then error tables per operation,
	/// then the parameter snapshot, then the boiler history.
	/// </summary>
	private async Task<List<PDFReportItem>> GetReportItems()
	{
		var result = new List<PDFReportItem>();

		foreach (var item in _serviceReport.OperationLogs)
		{
			var model = new PDFReportItem();

			// Every listed case except Errors sets a Header. Errors and any unlisted type, such as
			// CollectionOfDocuments, leave Header null, so the check after the switch drops that
			// item.
			switch (item.Operation.OperationType)
			{
				case OperationType.FirmwareUpdate:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = GetFirmwareUpdateSubHeaders(item);
					break;

				case OperationType.DataLogging:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = GetDataLoggingSubHeaders(item);
					break;

				case OperationType.Panther:
				case OperationType.HCTR:
					// A log with at most one section only reports that it was visited. With more
					// sections, its action logs are tallied into a table and counts. For example,
					// 5 counted actions with 3 successes and 1 failure format SolvedTasks with 3
					// and 5 and NotResolvedTasks with 1.
					if (item.SectionLogs.Count <= 1)
					{
						model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
						model.Texts = [GetLocalizedString("SectionVisited")];
					}
					else
					{
						model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);

						var maintenance = await GetMaintenanceTable(item.SectionLogs);

						model.Table = maintenance.Tables;
						model.Texts =
						[
							string.Format(GetLocalizedString("SolvedTasks"), maintenance.Resolved, maintenance.Total),
							string.Format(GetLocalizedString("NotResolvedTasks"), maintenance.Unresolved)
						];
					}
					break;

				case OperationType.Mangosta:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					// Mangosta text depends only on the operation log's Finished flag.
					if (item.Finished)
						model.Texts = [GetLocalizedString("SectionVisitedAndFinished")];
					else
						model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.Leon:
				case OperationType.Tecon:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.AFT:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.Opentherm:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					// Opentherm gets a maintenance table but no summary texts, whatever its
					// section count.
					var maintenanceResult = await GetMaintenanceTable(item.SectionLogs);
					model.Table = maintenanceResult.Tables;
					break;

				case OperationType.Newt:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.Parameters:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.AdjustOutput:
				case OperationType.Iguana:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.HydraulicScheme:
					model.Header = GetDatabaseLocalizedText(item.Operation.LocalizedStringKey);
					model.Texts = [GetLocalizedString("SectionVisited")];
					break;

				case OperationType.Errors:
					break;
			}

			if(model.Header != null)
				result.Add(model);
		}

		// Error tables follow all operation items, in the order of _errors. The operation name is
		// looked up by id, and each operation adds up to two items: one for actual errors and one
		// for error history.
		foreach (var item in _errors ?? [])
		{
			if (item == null)
				continue;
			string operationName = GetDatabaseLocalizedText(_domainStorage.ServiceReports.GetOperation(item.OperationId).LocalizedStringKey);

			if(item.ActualErrors?.Count > 0)
			{
				var model = new PDFReportItem
				{
					Header = operationName + " - " + GetLocalizedString("ActualErrors"),
					Table = GetActualErrorsTable(item.ActualErrors)
				};

				result.Add(model);
			}

			if (item.HistoryErrors?.Count > 0)
			{
				var model = new PDFReportItem
				{
					Header = operationName + " - " + GetLocalizedString("ErrorHistory"),
					Table = GetHistoryErrorsTable(item.HistoryErrors)
				};

				result.Add(model);
			}
		}

		// The snapshot becomes a header-only item followed by one subheader item per separator
		// group.
		if (_snapshot != null && _snapshot.Count > 0)
		{
			var model = new PDFReportItem
			{
				Header = GetLocalizedString("ParametersReadOut")
			};

			result.Add(model);

			var outerTuples = GetSnapshotTable(_snapshot);

			foreach (var (subHeader, table) in outerTuples)
			{
				model = new PDFReportItem
				{
					Header = null,
					SubHeader = subHeader,
					Table = table
				};

				result.Add(model);
			}
		}

		if (_boilerHistory != null && _boilerHistory.Count > 0)
		{
			var model = new PDFReportItem
			{
				Header = GetLocalizedString("BoilerHistoryReadOut"),
			};

			// The spread builds a List<ServiceReportParameter> from the history entries. Only the
			// first group's table is used, and its subheader is dropped.
			model.Table = GetSnapshotTable([.. _boilerHistory]).First().table;

			result.Add(model);
		}


		return result;
	}

	/// <summary>
	/// The list always starts with SectionVisited. A finished log adds a completion line, and
	/// non-empty AdditionalInfo is inserted into the FirmwareUpdateVersions format string.
	/// </summary>
	private List<string> GetFirmwareUpdateSubHeaders(OperationLog operationLog)
	{
		var result = new List<string> { GetLocalizedString("SectionVisited") };

		if (operationLog.Finished)
			result.Add(GetLocalizedString("FirmwareUpdateFinished"));

		if (!string.IsNullOrEmpty(operationLog.AdditionalInfo))
		{
			result.Add(string.Format(GetLocalizedString("FirmwareUpdateVersions"), operationLog.AdditionalInfo));
		}

		return result;
	}

	/// <summary>
	/// Same layout as the firmware texts, using the DataLoggingFinished and DataLoggingSaved
	/// strings.
	/// </summary>
	private List<string> GetDataLoggingSubHeaders(OperationLog operationLog)
	{
		var result = new List<string> { GetLocalizedString("SectionVisited") };

		if (operationLog.Finished)
			result.Add(GetLocalizedString("DataLoggingFinished"));

		if (!string.IsNullOrEmpty(operationLog.AdditionalInfo))
		{
			result.Add(string.Format(GetLocalizedString("DataLoggingSaved"), operationLog.AdditionalInfo));
		}

		return result;
	}

	/// <summary>
	/// Each error becomes one row holding its name and code.
	/// </summary>
	private List<PDFTableCellModel> GetActualErrorsTable(List<ServiceReportSimpleError> actualErrors)
	{
		var table = new List<PDFTableCellModel>();
		foreach (var error in actualErrors)
		{
			table.Add(new PDFTableCellModel(error.ErrorName, error.ErrorCode));
		}

		return table;
	}

	/// <summary>
	/// Uses the same row layout as GetActualErrorsTable.
	/// </summary>
	private List<PDFTableCellModel> GetHistoryErrorsTable(List<ServiceReportSimpleError> historyErrors)
	{
		var table = new List<PDFTableCellModel>();
		foreach (var error in historyErrors)
		{
			table.Add(new PDFTableCellModel(error.ErrorName, error.ErrorCode));
		}

		return table;
	}

	/// <summary>
	/// Splits a flat parameter list into groups at separator parameters: a separator closes the
	/// current group, and its localized name becomes the next group's subheader. For example, [Sep
	/// A, p1, p2, Sep B, p3] gives (A,[p1,p2]) and (B,[p3]), while a list that starts with p1 gives
	/// a first group with a null subheader.
	/// </summary>
	private List<(string subHeader, List<PDFTableCellModel> table)> GetSnapshotTable(List<ServiceReportParameter> parameters)
	{
		var result = new List<(string subHeader, List<PDFTableCellModel> table)>();

		var table = new List<PDFTableCellModel>();
		string currentSubheader = null;
		bool first = true;
		foreach (var serviceReportParameter in parameters)
		{
			var parameter = _domainStorage.ServiceReports.GetParameter(serviceReportParameter.ParameterId);
			if (parameter.IsSeparator)
			{
				if (first)
				{
					currentSubheader = GetDatabaseLocalizedText(parameter.NameLocalizedStringKey);
				}
				else
				{
					result.Add((currentSubheader, table));
					currentSubheader = GetDatabaseLocalizedText(parameter.NameLocalizedStringKey);
					table = [];
				}
			}
			else
			{
				// The unit comes from the parameter's recipe. None adds no suffix; any other unit
				// adds a space plus the localized Unit_ text.
				var paramUnit = _comboxRepiceParser.GetUnit(parameter.ComRecipe.ToComboxRecipe());

				string unit = "";
				if (paramUnit != ComboxClient.Contracts.Objects.ComboxValueTypeUnit.None)
					unit = $" {LocalizedStrings.GetString($"Unit_{paramUnit}")}";

				string value = serviceReportParameter.Value.ToString();
				// When the parameter's enum has a choice matching the stored value, that choice's
				// localized name replaces the number. SingleOrDefault throws if two choices match.
				var valueKey = parameter.ParameterValueEnum?.ParameterValueEnumChoices?.SingleOrDefault(x => x.Value == serviceReportParameter.Value)?.NameLocalizedStringKey;
				if (!string.IsNullOrEmpty(valueKey))
					value = GetDatabaseLocalizedText(valueKey);

				table.Add(new PDFTableCellModel(GetDatabaseLocalizedText(parameter.NameLocalizedStringKey), $"{value}{unit}"));
			}
			first = false;
		}

		// Adds the last open group. It is skipped only when no subheader was set and no rows were
		// collected, so an empty input gives an empty result.
		if (currentSubheader != null || table.Count != 0)
			result.Add((currentSubheader, table));

		return result;
	}

	/// <summary>
	/// Each action log whose Action.Data parses into a text key counts toward Total. IsSuccess true
	/// also counts as Resolved, false as Unresolved, and null only adds an Unfinished label.
	/// </summary>
	private async Task<MaintenancePDFResult> GetMaintenanceTable(List<SectionLog> sectionLogs)
	{
		var result = new MaintenancePDFResult()
		{
			Unresolved = 0,
			Total = 0,
			Resolved = 0
		};

		var table = new List<PDFTableCellModel>();

		foreach (var section in sectionLogs)
		{
			foreach (var log in section.ActionLogs)
			{
				BaseData data = DeserializeData<BaseData>(log.Action.Data);
				// Skips unparseable data. Because the text falls back to the key, it also skips
				// entries whose text and key are both null.
				if (data == null || GetDatabaseLocalizedText(data.LocalizedTextKey) == null)
					continue;

				var done = "";
				result.Total++;
				if (log.IsSuccess.HasValue)
				{
					if (log.IsSuccess.Value)
					{
						done = GetLocalizedString("Done");
						result.Resolved++;
					}
					else
					{
						done = GetLocalizedString("NotResolved");
						result.Unresolved++;
					}
				}
				else
				{
					done = GetLocalizedString("Unfinished");
				}
				var tableModel = new PDFTableCellModel(GetDatabaseLocalizedText(data.LocalizedTextKey), done);

				// A log's comment and its photos are attached to the row as one image-collection
				// entry.
				if (log.Comment != null)
				{
					var model = new PDFImageCollectionCellModel { Comment = log.Comment.Text };

					if (log.Comment.Photos.AnyOrNull())
					{
						foreach (var photo in log.Comment.Photos)
						{
							var imageData = await _blobStoreService.ReadAllBytes(BlobStorageMode.Documents, photo.Name);
							model.Images.Add(imageData);
						}
					}
					tableModel.Documents = [model];
				}

				table.Add(tableModel);
			}
		}
		result.Tables = table;

		return result;
	}

	/// <summary>
	/// The first read loads the flag from the database configuration properties chosen by the
	/// stored configuration id; later reads return the cached value.
	/// </summary>
	private bool HasReducedInformations
	{
		get
		{
			if (!_hasReducedInformations.HasValue)
			{
				var configId = _settingsStorage.DatabaseConfigurationId;
				var properties = _domainStorage.DatabaseConfigurationProperties.GetDatabaseConfigurationProperties(configId);

				_hasReducedInformations = properties.HasReducedInformations;
			}

			return _hasReducedInformations.Value;
		}
	}

	/// <summary>
	/// Any parsing exception yields default(T), which is null for the class used here, so the
	/// caller treats bad JSON like missing data.
	/// </summary>
	private T DeserializeData<T>(string data)
	{
		try
		{
			return JsonConvert.DeserializeObject<T>(data);
		}
		catch
		{
			return default(T);
		}
	}

	/// <summary>
	/// Resolves the localization service from the MvvmCross container on every call, and returns
	/// the key itself when no text is found.
	/// </summary>
	public string GetDatabaseLocalizedText(string key)
	{
		return Mvx.IoCProvider.Resolve<IDatabaseLocalizedStringService>().GetLocalizedString(key) ?? key;
	}
	/// <summary>
	/// A null or empty key gives an empty string, and a missing translation gives the key itself.
	/// </summary>
	public string GetLocalizedString(string key)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		string value = LocalizedTextSource.GetText(key);
		if (!string.IsNullOrEmpty(value))
			return value;

		return key;
	}

	/// <summary>
	/// Combines the reports folder under the temp location with the file name; the method completes
	/// synchronously.
	/// </summary>
	public async Task<string> GetPDFReportPath(string fileName)
	{
		string path = _fileSystemService.GetPath(SystemFolderType.Temp, FileSystemNamesService.ReportsFolder);

		return Path.Combine(path, fileName);
	}

	/// <summary>
	/// Returns null when no document tree is available.
	/// </summary>
	public async Task<string> GetPDFReportUri(string fileName)
	{
		var uriFolder = await _scopedStorageService.GetDocumentTree(existingOnly: false);
		if (uriFolder != null)
		{
			return _fileSystemService.GetFileUri(uriFolder, fileName);
		}
		return null;
	}

	/// <summary>
	/// The storage reads run on the thread pool. The name is built from the boiler type name, the
	/// boiler nickname, the local finish date as yyyyMMdd and the report id, followed by
	/// _Report.pdf.
	/// </summary>
	public async Task<string> GetPDFReportFileName(int serviceReportId, DateTime finishAtTimeUtc)
	{
		ServiceReport report = null;
		BoilerDetail boilerDetail = null;
		await Task.Run(() =>
		{
			report = _domainStorage.ServiceReports.GetServiceReport(serviceReportId);
			boilerDetail = _domainStorage.Boilers.GetBoilerDetailById(report.BoilerId);
		});

		return $"{boilerDetail.Boiler.BoilerType.Name}_{boilerDetail.Boiler.Name}_{finishAtTimeUtc.ToLocalTime().ToString("yyyyMMdd")}_{serviceReportId}_Report.pdf";
	}

	/// <summary>
	/// Uses the stored FinishedAt, so the name matches one built earlier from the same finish time.
	/// </summary>
	public async Task<string> ReconstructPDFReportFileName(int serviceReportId)
	{
		ServiceReport report = null;
		await Task.Run(() =>
		{
			report = _domainStorage.ServiceReports.GetServiceReport(serviceReportId);
		});

		return await GetPDFReportFileName(serviceReportId, report.FinishedAt);
	}

	/// <summary>
	/// Shape of the JSON stored in an action's Data; only LocalizedTextKey is read.
	/// </summary>
	private class BaseData
	{
		public string LocalizedSubTextKey { get; set; }
		public string LocalizedTextKey { get; set; }
	}

	/// <summary>
	/// Rows and counts returned by GetMaintenanceTable. Total includes actions with no result, so
	/// it can exceed Resolved plus Unresolved.
	/// </summary>
	private class MaintenancePDFResult
	{
		public List<PDFTableCellModel> Tables { get; set; }
		public int Resolved { get; set; }
		public int Unresolved { get; set; }
		public int Total { get; set; }
	}
}
