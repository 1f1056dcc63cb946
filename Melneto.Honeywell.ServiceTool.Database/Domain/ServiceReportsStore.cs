/*
 * Reads and writes service reports and the tree of logs under them through the shared database
 * context from StoreBase: report, then operation logs, section logs, action logs, comments and
 * photos. Most saves pick insert or update from a zero or non-zero Id; operation logs are matched
 * on their ServiceId and OperationId pair instead. Reads query the main table first and then
 * attach related rows with LoadChildren. Two overview queries use raw SQL joins mapped onto DBO
 * types. Deletion goes bottom-up, with DeleteReport calling DeleteOperation for each of its
 * operation logs.
 */
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using Melneto.Xamarin.Infrastructure.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using Parameter = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Parameter;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.Database.Domain;
public class ServiceReportsStore : StoreBase<IServiceToolDbContext>, IServiceReportsStore
{
	/// <summary>
	/// Deletes the comments reached through the log's action logs, then the action logs, then the
	/// section logs, and finally the operation log. An unknown id returns without doing anything.
	/// </summary>
	public void DeleteOperation(int operationLogId)
	{
		var operationLog = Context.OperationLogs.GetOne(operationLogId);
		if (operationLog is null)
			return;
		// Section logs are loaded here because the stored operation log carries only its own row,
		// and every delete below works from the loaded collections.
		Context.LoadChildren(operationLog, x => x.SectionLogs, true);
		if(operationLog.SectionLogs?.Any() == true)
		{
			var actionLogs = operationLog.SectionLogs.SelectMany(x => x.ActionLogs).ToList();
			if(actionLogs != null && actionLogs.Any())
			{
				var comments = actionLogs.Select(x => x.Comment).ToList();
				if(comments != null && comments.Any()) 
				{
					// The ?. means an action log with no comment adds a null entry to the id list
					// instead of throwing.
					Context.Comments.DeleteAll(comments.Select(x => x?.Id).Cast<object>());
				}
				Context.ActionLogs.DeleteAll(actionLogs.Select(x => x.Id).Cast<object>());
			}
			Context.SectionLogs.DeleteAll(operationLog.SectionLogs.Select(x => x.Id).Cast<object>());
		}
		Context.OperationLogs.Delete(operationLogId);
	}

	/// <summary>
	/// The found row serves only as an existence check. Update is called with data itself, so the
	/// key that data carries decides which row is written.
	/// </summary>
	public void InsertOrUpdateOperationLog(OperationLog data)
	{
		var dbOperation = Context.OperationLogs.GetOne(ol => ol.ServiceId == data.ServiceId && ol.OperationId == data.OperationId);
		if (dbOperation != null)
		{
			Context.OperationLogs.Update(data);
		}
		else
		{
			Context.OperationLogs.Insert(data);
		}
	}

	/// <summary>
	/// An Id of 0 marks a new row. After saving, Section and its action maps are attached, so
	/// GetSectionLogWithActionLogs can build action logs without loading them again.
	/// </summary>
	public void InsertOrUpdateSectionLog(SectionLog data)
	{
		if(data.Id == 0)
		{
			Context.SectionLogs.Insert(data);
		}
		else
		{
			Context.SectionLogs.Update(data);
		}
		Context.LoadChildren(data, s => s.Section, true);
		Context.LoadChildren(data.Section, a => a.SectionActionMaps, true);
	}

	/// <summary>
	/// Each operation log is removed through DeleteOperation, which reloads it by id and clears its
	/// subtree, before the report row itself is deleted.
	/// </summary>
	public void DeleteReport(int reportId)
	{
		var report = Context.ServiceReports.GetOne(reportId);
		if (report is null)
			return;
		Context.LoadChildren(report, x => x.OperationLogs, true);
		if (report.OperationLogs?.Any() == true)
		{
			foreach (var operation in report.OperationLogs)
			{
				DeleteOperation(operation.Id);
			}
		}
		Context.ServiceReports.Delete(reportId);
	}

	/// <summary>
	/// Resolves operations through the BoilerTypeOperationMaps rows for the boiler type. It returns
	/// null, not an empty collection, when the type has no mapped operations.
	/// </summary>
	public ICollection<Operation> GetAvailableOperations(int boilerTypeId)
	{
		var operationIds = Context.BoilerTypeOperationMaps.Query().Where(b => b.BoilerTypeId == boilerTypeId)?.ToList()
			.Select(o => o.OperationId)?.ToList();

		if(operationIds?.Any() == true)
		{
			return Context.Operations.Query()?.Where(x => operationIds.Contains(x.Id))?.ToList();
		}
		return null;
	}

	/// <summary>
	/// Loads the Sections with the flag false, unlike GetSection(operationId, page), which passes
	/// true.
	/// </summary>
	public Operation GetOperationByIdWithChildren(int operationId)
	{
		var operation = Context.Operations.GetOne(o => o.Id == operationId);
		Context.LoadChildren(operation, o => o.Sections, false);
		return operation;
	}

	public Operation GetOperation(int operationId)
	{
		return Context.Operations.GetOne(o => o.Id == operationId);
	}

	/// <summary>
	/// Gets all OperationLogs on a ServiceReport
	/// </summary>
	/// <param name="serviceId">serviceReportId</param>
	/// <returns></returns>
	public ICollection<OperationLog> GetOperationLogs(int serviceId)
	{
		// Returns null instead of an empty list when the report has no operation logs;
		// GetOperationLogByTypeId relies on ?. for that case. Each log found gets its SectionLogs
		// and Operation attached.
		var result = Context.OperationLogs.Query().Where(a => a.ServiceId == serviceId).ToList();
		if(result?.Any() == true)
		{
			Context.LoadChildren(result, ol => ol.SectionLogs, true);
			Context.LoadChildren(result, ol => ol.Operation, true);
			return result;
		}
		return null;
	}

	/// <summary>
	/// Gets all reports
	/// </summary>
	public ICollection<ServiceReport> GetReports()
	{
		var reports = Context.ServiceReports.Query().ToList();
		// Boiler and OperationLogs for every report are loaded inside one transaction.
		Context.RunInTransaction(() =>
		{
			Context.LoadChildren(reports, x => x.Boiler, false);
			Context.LoadChildren(reports, x => x.OperationLogs, false);
		});
		return reports;
	}

	public ICollection<ServiceReport> GetReports(bool finished)
    {
		// Same loading as the parameterless overload, but filtered on Finished and run outside a
		// transaction.
		var reports = Context.ServiceReports.Query().Where(s => s.Finished == finished).ToList();
		Context.LoadChildren(reports, x => x.Boiler, false);
		Context.LoadChildren(reports, x => x.OperationLogs, false);
		return reports;
	}

	/// <summary>
	/// Gets boiler reports from storage
	/// </summary>
	/// <param name="boilerId">boiler id for which reports will be gotten</param>
	/// <returns>list of reports created from boiler whose id is passed in a method parameter</returns>
	public ICollection<ServiceReport> GetReports(int boilerId)
	{
		// Unlike the other overloads, this one loads the children with the flag true.
		var reports = Context.ServiceReports.Query().Where(s => s.BoilerId == boilerId).ToList();
		Context.LoadChildren(reports, x => x.Boiler, true);
		Context.LoadChildren(reports, x => x.OperationLogs, true);
		return reports;
	}

	public ServiceReportParameter GetServiceParameterReport(int serviceReportId, int parameterId)
	{
		// Returns null when the report has no stored value for that parameter.
		return Context.ServiceReportParameters.Query().FirstOrDefault(x => x.ServiceReportId == serviceReportId && x.ParameterId == parameterId);
	}

	/// <summary>
	/// page is matched against Section.Order. For example, page 2 returns the first section of the
	/// operation whose Order is 2, and null when no section has that Order.
	/// </summary>
	public Section GetSection(int operationId, int page)
	{
		var operation = Context.Operations.GetOne(o => o.Id == operationId);
		Context.LoadChildren(operation, o => o.Sections, true);
		if (operation?.Sections != null && operation.Sections.Any(s => s.Order == page))
		{
			return operation.Sections.FirstOrDefault(s => s.Order == page);
		}
		return null;
	}

	public Section GetSection(int sectionId)
	{
		// Loads the section by its Id, with its action maps attached.
		var result = Context.Sections.GetOne(sectionId);
		Context.LoadChildren(result, s => s.SectionActionMaps, true);
		return result;
	}

	/// <summary>
	/// Issues one GetOne per id inside a single transaction. The result follows the order of ids,
	/// and a repeated id yields a repeated entry.
	/// </summary>
	public List<Action> GetActions(IEnumerable<int> ids)
	{
		var actions = new List<Action>();
		Context.RunInTransaction(() =>
		{
			foreach (var id in ids)
			{
				actions.Add(Context.Actions.GetOne(id));
			}
		});
		return actions;
	}

	public ServiceReport GetServiceReport(int id)
	{
		return Context.ServiceReports.GetOne(id);
	}

	public List<ServiceReportListDBO> GetServiceReportList(int id)
	{
		// The column aliases match the ServiceReportListDBO property names that each row is mapped
		// onto. The int id is written straight into the WHERE clause.
		var sql = $"SELECT OperationLog.Finished as OperationFinished, Operation.Name as OperationName, Operation.LocalizedStringKey as OperationLocalizationKey, Operation.Type as OperationTypeRawValue, OperationLog.ServiceId as ServiceId, OperationLog.OperationId as OperationId, OperationLog.Id as OperationLogId FROM OperationLog INNER JOIN Operation ON OperationLog.OperationId == Operation.Id " +
					 $"WHERE ServiceId == {id}";
		return Context.DbConnection.Query<ServiceReportListDBO>(sql).ToList();
	}

	public ServiceReportOverviewDBO GetServiceReportOveview(int id)
	{
		// Joins the report to its boiler and boiler type into one row. Only the first row is used
		// further down.
		var sql = $"SELECT ServiceReport.Id as ServiceReportId, ServiceReport.Finished as Finished, ServiceReport.IsComminsion as IsComminsion, Boiler.Id as BoilerId, Boiler.Name as BoilerName, BoilerType.Id as BoilerTypeId FROM ServiceReport INNER JOIN Boiler ON ServiceReport.BoilerId == Boiler.Id INNER JOIN BoilerType ON Boiler.BoilerTypeId == BoilerType.Id " +
					 $"WHERE ServiceReport.Id == {id}";
		var result = Context.DbConnection.Query<ServiceReportOverviewDBO>(sql);

		var overview = result.FirstOrDefault();
		if (overview is null)
			return null;

		// Parameters are kept in the order of the boiler type's map rows. For example, if the maps
		// list parameter ids 7, 3, 5, the fetched parameters are sorted by their index in that
		// list and come out as 7, 3, 5 whatever order the table returns.
		var parameterMaps = Context.ParameterBoilerTypeMaps.Query().Where(x => x.BoilerTypeId == overview.BoilerTypeId).ToList().Select(x => x.ParameterId);
		overview.Parameters = Context.Parameters.Query().Where(x => parameterMaps.Contains(x.Id)).ToList().OrderBy(x => parameterMaps.ToList().IndexOf(x.Id)).ToList();

		return result.FirstOrDefault();
	}

	public ServiceReport GetServiceReportDetail(int id)
	{
		// report and report.OperationLogs are used without null checks, so the id must exist and
		// the load must produce a collection.
		var report = Context.ServiceReports.GetOne(id);
		Context.LoadChildren(report, x => x.Boiler, true);
		// maybe risky to load all sections, but if only overview is loaded, child mapping to Section is needed later
		Context.LoadChildren(report, x => x.OperationLogs, true);
		Context.LoadChildren(report.OperationLogs, x => x.Operation, true);
		return report;
	}

	public void InsertServiceReport(ServiceReport data)
	{
		Context.ServiceReports.Insert(data);
	}

	/// <summary>
	/// Each attached ServiceReportParameter is inserted when its Id is 0 and updated otherwise, and
	/// then the report row is updated. This runs outside a transaction.
	/// </summary>
	public void UpdateServiceReport(ServiceReport data)
	{
		if (data.ServiceReportParameters != null && data.ServiceReportParameters.Any())
        {
			foreach (var parameter in data.ServiceReportParameters)
            {
				if(parameter.Id == 0)
                {
					Context.ServiceReportParameters.Insert(parameter);
                }
				else
                {
					Context.ServiceReportParameters.Update(parameter);
                }
            }
        }
		Context.ServiceReports.Update(data);
	}

	public void UpdateServiceReport(int serviceReportId, string fileName, DateTime finishAtTime, bool finished, List<ServiceReportParameter> parameters = null, List<ServiceReportBoilerHistoryParameter> historyParameters = null, List<ServiceReportRuntimeErrorStatus> errors = null)
    {
		// All inserts and the final UPDATE share one transaction.
		Context.RunInTransaction(() =>
		{
			if(parameters is not null)
				Context.ServiceReportParameters.InsertRange(parameters);
			
			if(historyParameters is not null)
				Context.ServiceReportBoilerHistoryParameters.InsertRange(historyParameters);
			
			if(errors is not null)
			{
				var list = new List<ServiceReportSimpleError>();
				// Each status expands into one row per actual error (IsActual true) and one per
				// history error (IsActual false). A status with 2 actual and 3 history errors
				// therefore adds 5 rows, which GetServiceReportActualErrors and
				// GetServiceReportErrorHistory later read back by that flag.
				foreach(var error in errors)
				{
					list.AddRange(error.ActualErrors.Select(x => new ServiceReportSimpleError { ErrorCode = x.ErrorCode, ErrorName = x.ErrorName, IsActual = true, OperationId = error.OperationId, ServiceReportId = error.ServiceReportId}));
					list.AddRange(error.HistoryErrors.Select(x => new ServiceReportSimpleError { ErrorCode = x.ErrorCode, ErrorName = x.ErrorName, IsActual = false, OperationId = error.OperationId, ServiceReportId = error.ServiceReportId }));
				}
				Context.ServiceReportSimpleErrors.InsertRange(list);
			}

			// Finished and Id are formatted into the text. FinishedAt and ReportName bind to the
			// two ? placeholders in that order, as finishAtTime and then fileName.
			Context.DbConnection.Execute($"UPDATE ServiceReport SET Finished = {BoolToInt(finished)}, FinishedAt=?, ReportName=? WHERE Id = {serviceReportId}", finishAtTime, fileName);
		});
	}

	/// <summary>
	/// operationTypeId is compared with Operation.Id. The returned log also carries its section
	/// logs with their sections, and the operation's sections with their child sections. It returns
	/// null when the report has no logs or none match.
	/// </summary>
	public OperationLog GetOperationLogByTypeId(int reportId, int operationTypeId)
	{
		var operationLog = GetOperationLogs(reportId)?.FirstOrDefault(ol => ol.Operation.Id == operationTypeId);
		if (operationLog != null)
		{
			Context.LoadChildren(operationLog, ol => ol.SectionLogs, true);
			Context.LoadChildren(operationLog.Operation, o => o.Sections, true);
			Context.LoadChildren(operationLog.Operation.Sections, s => s.ChildrenSections, true);
			Context.LoadChildren(operationLog.SectionLogs, sl => sl.Section, true);
			return operationLog;
		}
		return null;
	}

	public OperationLog GetOperationLog(int operationLogId)
	{
		return Context.OperationLogs.GetOne(operationLogId);
	}

	/// <summary>
	/// Id 0 inserts, any other value updates. The same instance is returned with its Action
	/// attached.
	/// </summary>
	public ActionLog InsertOrUpdateActionLog(ActionLog data)
	{
		if (data.Id != 0)
		{
			Context.ActionLogs.Update(data);
		}
		else
		{
			Context.ActionLogs.Insert(data);
		}
		Context.LoadChildren(data, a => a.Action, false);
		return data;
	}

	/// <summary>
	/// Same insert-or-update rule as action logs; the returned instance has its Comments attached.
	/// </summary>
	public Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.DocumentLog InsertOrUpdateDocumentLog(Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.DocumentLog data)
	{
		if (data.Id != 0)
		{
			Context.DocumentLogs.Update(data);
		}
		else
		{
			Context.DocumentLogs.Insert(data);
		}
		Context.LoadChildren(data, a => a.Comments, true);
		return data;
	}

	public void InsertOrUpdateComment(Comment data)
	{
		if (data.Id == 0)
		{
			// The comment is inserted before its photos because each photo takes data.Id as its
			// CommentId, so the Id must be set by then.
			Context.Comments.Insert(data);
			if(data.Photos != null && data.Photos.Any())
            {
				foreach(var image in data.Photos)
                {
					image.CommentId = data.Id;
					Context.Photos.Insert(image);
                }
            }
		}
		else
		{
			Context.Comments.Update(data);
			// On update, every stored photo of the comment is removed first. Then each passed
			// photo is linked to the comment and inserted when its Id is 0, updated otherwise.
			var images = Context.Photos.Query().Where(p => p.CommentId == data.Id).ToList();
			if(images is not null)
            {
				foreach (var image in images)
				{
					Context.Photos.Delete(image.Id);
				}
			}
			if (data.Photos != null && data.Photos.Any())
			{
				foreach (var image in data.Photos)
				{
					image.CommentId = data.Id;
					if (image.Id == 0)
						Context.Photos.Insert(image);
					else
						Context.Photos.Update(image);
				}
			}
		}
	}

	/// <summary>
	/// Creates and saves an operation log, stamped with UTC time, when the report has none for
	/// operationId. The report is returned as passed; the new log is not added to its
	/// OperationLogs.
	/// </summary>
	public ServiceReport GetServiceWithSections(ServiceReport serviceReport, int operationId)
	{
		if (serviceReport.OperationLogs is null || serviceReport.OperationLogs.All(ol => ol.Operation.Id != operationId))
		{
			var operationLog = new OperationLog()
			{
				CreatedAt = DateTime.UtcNow,
				OperationId = operationId,
				ServiceId = serviceReport.Id,
			};
			InsertOrUpdateOperationLog(operationLog);
		}
		return serviceReport;
	}

	/// <summary>
	/// Inserts without the ServiceId and OperationId check that InsertOrUpdateOperationLog makes.
	/// </summary>
	public void InsertOperationLog(int serviceReportId, int operationId)
	{
		var operationLog = new OperationLog
		{
			CreatedAt = DateTime.UtcNow,
			OperationId = operationId,
			ServiceId = serviceReportId,
		};

		Context.RunInTransaction(() => {
			Context.OperationLogs.Insert(operationLog);
		});

	}

	/// <summary>
	/// Only a section log with no action logs is filled: one ActionLog per SectionActionMap, with
	/// IsSuccess null, is saved and added. For example, a section with 3 maps yields 3 new logs.
	/// sectionLog.Section must already be loaded.
	/// </summary>
	public SectionLog GetSectionLogWithActionLogs(SectionLog sectionLog)
	{
		if (sectionLog.ActionLogs is null || !sectionLog.ActionLogs.Any())
		{
			if (sectionLog.Section.SectionActionMaps is null)
			{
				Context.LoadChildren(sectionLog.Section, s => s.SectionActionMaps, true);
			}
			if (sectionLog.ActionLogs is null)
			{
				sectionLog.ActionLogs = new List<ActionLog>();
			}
			if (sectionLog.Section.SectionActionMaps != null)
			{
				foreach (var actionMap in sectionLog.Section.SectionActionMaps)
				{
					ActionLog actionLog = new ActionLog
					{
						SectionLogId = sectionLog.Id,
						ActionId = actionMap.ActionId,
						IsSuccess = null
					};
					sectionLog.ActionLogs.Add(actionLog);
					InsertOrUpdateActionLog(actionLog);
				}
			}
		}
		return sectionLog;
	}

	public SectionLog GetSectionLog(int id)
	{
		return Context.SectionLogs.GetOne(id);
	}

	/// <summary>
	/// A null argument counts every report; true or false counts only reports with that Finished
	/// value.
	/// </summary>
	public int GetReportsCount(bool? finished = null)
    {
		if (finished.HasValue)
			return Context.ServiceReports.Query().Where(x => x.Finished == finished).Count();
		else
			return Context.ServiceReports.Query().Count();
    }

    public ActionLog GetActionLogWithComment(int actionLogId)
	{
		// The id must exist, since actionLog is dereferenced without a check. Photos are loaded
		// only when a comment is attached.
		var actionLog = Context.ActionLogs.GetOne(actionLogId);
		Context.LoadChildren(actionLog, a => a.Comment, true);
		var comment = actionLog.Comment;
		if (comment != null)
		{
			Context.LoadChildren(comment, c => c.Photos, true);
		}
		return actionLog;
	}

	public Comment GetComment(int commentId)
	{
		var comment = Context.Comments.GetOne(commentId);
		Context.LoadChildren(comment, a => a.Photos, true);
		return comment;
	}

	public ActionLog GetActionLogByAction(int actionId)
	{
		// Searches the whole ActionLogs table, so it returns the first log for that action
		// whatever section log or report it belongs to.
		return Context.ActionLogs.Query().FirstOrDefault(x => x.ActionId == actionId);
	}

	public List<ActionLog> GetActionLogs()
	{
		// Comments and actions are loaded for every log, then photos are loaded per log.
		var dbActionLogs = Context.ActionLogs.Query().ToList();
		Context.LoadChildren(dbActionLogs, a => a.Comment, true);
		Context.LoadChildren(dbActionLogs, a => a.Action, false);
		foreach (var actionLog in dbActionLogs)
		{
			Context.LoadChildren(actionLog.Comment, c => c.Photos, true);
		}
		return dbActionLogs;
	}

	public List<ActionParameterMap> GetComRecipesByAction(int actionId) 
	{
		// Returns an empty list when the action has no maps. Otherwise each map gets its Parameter
		// attached, and that parameter its ComRecipe.
		var actionComRecipeMaps = Context.ActionParameterMaps.Query()?.Where(acr => acr.ActionId == actionId)?.ToList();
		if(actionComRecipeMaps != null && actionComRecipeMaps.Any())
        {
			Context.LoadChildren(actionComRecipeMaps, r => r.Parameter, false);
			Context.LoadChildren(actionComRecipeMaps.Select(x => x.Parameter), r => r.ComRecipe, false);
		}
		return actionComRecipeMaps;
	}

	public ComRecipe GetComRecipeById(string comRecipeId)
	{
		// Null or empty input returns null before any query runs.
		if (string.IsNullOrEmpty(comRecipeId))
			return null;
		return Context.ComRecipes.GetOne(cr => cr.RcpId == comRecipeId);
	}

	public ComRecipe GetComRecipeByKey(string comRecipeKey)
	{
		if (string.IsNullOrEmpty(comRecipeKey))
			return null;
		return Context.ComRecipes.GetOne(cr => cr.Key == comRecipeKey);
	}

	/// <summary>
	/// Only error codes mapped to the boiler type are searched, and Code is compared
	/// case-sensitively. It returns null when nothing matches.
	/// </summary>
	public ErrorCode GetErrorCodeByCode(string code, int boilerTypeId)
	{
		if (string.IsNullOrEmpty(code))
			return null;

		var boilerTypeErrorCodeMaps = Context.BoilerTypeErrorCodeMaps.Query().Where(x => x.BoilerTypeId == boilerTypeId).ToList();
		if(boilerTypeErrorCodeMaps != null && boilerTypeErrorCodeMaps.Any())
        {
			Context.LoadChildren(boilerTypeErrorCodeMaps, x => x.ErrorCode, false);
        }

		return boilerTypeErrorCodeMaps?.FirstOrDefault(x => x.ErrorCode?.Code == code)?.ErrorCode;
	}

	public ErrorCode GetErrorCodeByDisplayCode(string displayCode)
	{
		if (string.IsNullOrEmpty(displayCode))
			return null;
		// Case is ignored by upper-casing both sides. All error codes are searched, whatever their
		// boiler type.
		return Context.ErrorCodes.GetOne(ec => ec.DisplayedCode.ToUpper() == displayCode.ToUpper());
	}

	public ErrorCode GetErrorCodeByDisplayCode(string displayCode, int boilerTypeId)
	{
		if (string.IsNullOrEmpty(displayCode))
			return null;

		var boilerTypeErrorCodeMaps = Context.BoilerTypeErrorCodeMaps.Query().Where(x => x.BoilerTypeId == boilerTypeId).ToList();
		if (boilerTypeErrorCodeMaps != null && boilerTypeErrorCodeMaps.Any())
		{
			Context.LoadChildren(boilerTypeErrorCodeMaps, x => x.ErrorCode, false);
		}

		// The same case-insensitive match as the single-argument overload, limited to the boiler
		// type's mapped codes.
		return boilerTypeErrorCodeMaps?.FirstOrDefault(x => x.ErrorCode.DisplayedCode.ToUpper() == displayCode.ToUpper())?.ErrorCode;
	}

	/// <summary>
	/// Returns null for a null id or an unknown one. The enum choices are loaded only when the
	/// parameter has a ParameterValueEnum.
	/// </summary>
	public Parameter GetParameter(int? parameterId)
	{
		if (parameterId is null)
			return null;
		var parameter = Context.Parameters.GetOne(parameterId);
		if (parameter is null)
			return null;

		Context.LoadChildren(parameter, x => x.ComRecipe, false);
		Context.LoadChildren(parameter, x => x.ParameterValueEnum, false);
		if (parameter.ParameterValueEnum is not null)
			Context.LoadChildren(parameter.ParameterValueEnum, x => x.ParameterValueEnumChoices, false);

		return parameter;
	}

	public Parameter GetParameterByRecipeKey(string recipeKey)
	{
		// Takes the first parameter whose ComRecipeKey matches and attaches the same children as
		// GetParameter.
		var parameter = Context.Parameters.Query().FirstOrDefault(x => x.ComRecipeKey == recipeKey);
		if(parameter is not null)
        {
			Context.LoadChildren(parameter, ol => ol.ComRecipe, false);
			Context.LoadChildren(parameter, ol => ol.ParameterValueEnum, false);
			if(parameter.ParameterValueEnum is not null)
				Context.LoadChildren(parameter.ParameterValueEnum, ol => ol.ParameterValueEnumChoices, false);
		}
		return parameter;
    }

    public List<ServiceReportParameter> GetServiceReportParameters(int serviceReportId)
    {
		return Context.ServiceReportParameters.Query().Where(x => x.ServiceReportId == serviceReportId).ToList();
	}

	public List<ServiceReportBoilerHistoryParameter> GetServiceReportBoilerHistoryParameters(int serviceReportId)
	{
		return Context.ServiceReportBoilerHistoryParameters.Query().Where(x => x.ServiceReportId == serviceReportId).ToList();
	}

	public List<ServiceReportSimpleError> GetServiceReportActualErrors(int serviceReportId)
	{
		// Rows written with IsActual true by UpdateServiceReport.
		return Context.ServiceReportSimpleErrors.Query().Where(x => x.ServiceReportId == serviceReportId && x.IsActual == true).ToList();
	}

	public List<ServiceReportSimpleError> GetServiceReportErrorHistory(int serviceReportId)
	{
		// Rows written with IsActual false, from the history errors.
		return Context.ServiceReportSimpleErrors.Query().Where(x => x.ServiceReportId == serviceReportId && x.IsActual == false).ToList();
	}
}
