/*
 * Declares data access for service reports and the records made while a report is worked through:
 * operation logs, section logs, action logs, document logs and comments. It also gives read access
 * to product definitions such as operations, sections, actions, com recipes, error codes and
 * parameters. Reports can be queried all together, by finished state or by boiler. Stored
 * parameters, history parameters and errors are read back per report.
 */
using System;
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IServiceReportsStore
    {
        void DeleteReport(int reportId);

        void DeleteOperation(int operationLogId);

        /// <summary>
        /// Lists the operations offered for one boiler type.
        /// </summary>
        ICollection<Operation> GetAvailableOperations(int boilerTypeId);

        ServiceReportOverviewDBO GetServiceReportOveview(int id);

        List<ServiceReportListDBO> GetServiceReportList(int id);

        ServiceReport GetServiceReportDetail(int id);

        ICollection<OperationLog> GetOperationLogs(int serviceId);

        ICollection<ServiceReport> GetReports();

        ICollection<ServiceReport> GetReports(bool finished);

        ICollection<ServiceReport> GetReports(int boilerId);

        ServiceReportParameter GetServiceParameterReport(int serviceReportId, int parameterId);

        /// <summary>
        /// Finds a section from an operation id and a page number, while the overload below takes
        /// the section id directly.
        /// </summary>
        Section GetSection(int operationId, int page);

        Section GetSection(int sectionId);

        List<Action> GetActions(IEnumerable<int> ids);

        void InsertServiceReport(ServiceReport data);

        void UpdateServiceReport(ServiceReport data);

        /// <summary>
        /// Updates a report by id in one call. The three trailing lists default to null, so a
        /// caller can set the file name, finish time and finished flag without passing parameter,
        /// history or error data.
        /// </summary>
        void UpdateServiceReport(int serviceReportId, string fileName, DateTime finishAtTime, bool finished, List<ServiceReportParameter> parameters = null, List<ServiceReportBoilerHistoryParameter> historyParameters = null, List<ServiceReportRuntimeErrorStatus> errors = null);

        /// <summary>
        /// The InsertOrUpdate methods take the entity itself, and only the ActionLog and
        /// DocumentLog variants return an entity of the same type.
        /// </summary>
        void InsertOrUpdateOperationLog(OperationLog data);

        void InsertOrUpdateSectionLog(SectionLog data);

        ActionLog InsertOrUpdateActionLog(ActionLog data);

        DocumentLog InsertOrUpdateDocumentLog(DocumentLog data);

        void InsertOrUpdateComment(Comment data);

        Operation GetOperation(int operationId);

        Operation GetOperationByIdWithChildren(int operationId);

        OperationLog GetOperationLogByTypeId(int reportId, int operationTypeId);

        OperationLog GetOperationLog(int operationLogId);

        ServiceReport GetServiceReport(int id);

        ServiceReport GetServiceWithSections(ServiceReport serviceReport, int operationId);

        void InsertOperationLog(int serviceReportId, int operationId);

        SectionLog GetSectionLogWithActionLogs(SectionLog sectionLog);

        SectionLog GetSectionLog(int id);

        /// <summary>
        /// finished is nullable and defaults to null, so callers can leave it out.
        /// </summary>
        int GetReportsCount(bool? finished = null);

        ActionLog GetActionLogWithComment(int actionLogId);

        Comment GetComment(int commentId);

        ActionLog GetActionLogByAction(int actionId);

        List<ActionLog> GetActionLogs();

        List<ActionParameterMap> GetComRecipesByAction(int actionId);

        /// <summary>
        /// Com recipes have two separate string lookups, one by id and one by key.
        /// </summary>
        ComRecipe GetComRecipeById(string comRecipeId);

        ComRecipe GetComRecipeByKey(string comRecipeKey);

        /// <summary>
        /// Error codes are matched by code together with a boiler type, or by display code either
        /// with or without a boiler type.
        /// </summary>
        ErrorCode GetErrorCodeByCode(string code, int boilerTypeId);

        ErrorCode GetErrorCodeByDisplayCode(string displayCode);

        ErrorCode GetErrorCodeByDisplayCode(string displayCode, int boilerTypeId);

        Parameter GetParameter(int? parameterId);

        Parameter GetParameterByRecipeKey(string recipeKey);

        List<ServiceReportParameter> GetServiceReportParameters(int serviceReportId);

        List<ServiceReportBoilerHistoryParameter> GetServiceReportBoilerHistoryParameters(int serviceReportId);

        /// <summary>
        /// Actual errors and error history are read separately, and each is a
        /// ServiceReportSimpleError list for one report.
        /// </summary>
        List<ServiceReportSimpleError> GetServiceReportActualErrors(int serviceReportId);

        List<ServiceReportSimpleError> GetServiceReportErrorHistory(int serviceReportId);
    }
}
