/*
 * Base for view models that add a service report for a boiler and then move the user to the
 * reports screen. InsertServiceReport stores a report stamped with the current UTC time.
 * RedirectToReports treats the report with the newest CreatedAt as the current one and looks up
 * its boiler and that boiler type's operations. If an operation matches the requested type,
 * SaveReportAndGoToOperation puts the report id and an operation context into RedirectHelper
 * before navigating. Otherwise GoToReports navigates to ReportsViewModel.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base
{
    public abstract class BoilerNewViewModelBase : DomainViewModelBase
    {

        public BoilerNewViewModelBase(IServiceToolDomainStorage domainStorage) : base(domainStorage)
        {
        }

        protected async Task RedirectToReports(SelectBoilerType boilerType)
        {
            var reports = DomainStorage.ServiceReports.GetReports().ToList();
            // First throws when storage holds no reports, so at least one must exist; of several,
            // the one with the latest CreatedAt is used.
            var lastInsertedReport = reports.OrderByDescending(x => x.CreatedAt).First();
            var boiler = DomainStorage.Boilers.GetBoiler(lastInsertedReport.BoilerId);
            // Operations are sorted by localized text, falling back to Name when that text is null
            // or empty, so FirstOrDefault below picks the alphabetically first operation of the
            // wanted type; a null result from storage stays null through the chain.
            var availableOperations = DomainStorage.ServiceReports.GetAvailableOperations(boiler.BoilerTypeId)
                ?.OrderBy(x => {
                    var localizedText = GetDatabaseLocalizedText(x.LocalizedStringKey);
                    if (!string.IsNullOrEmpty(localizedText))
                        return localizedText;

                    return x.Name;
                })
                .ToList();

            if (boilerType == SelectBoilerType.Maintenance)
            {
                // A null operation list and a list with no match both fall back to plain reports
                // navigation.
                var maintenanceOp = availableOperations?.FirstOrDefault(x => x.OperationType == OperationType.Maintenance);
                if (maintenanceOp == null)
                {
                    await GoToReports(reports);// have no maintenance operation
                    return;
                }
                
                await SaveReportAndGoToOperation(lastInsertedReport, boiler, maintenanceOp);
            }
            else if (boilerType == SelectBoilerType.Commissioning)
            {
                var commissioningOp = availableOperations?.FirstOrDefault(x => x.OperationType == OperationType.CommissioningAndTest);
                if (commissioningOp == null)
                {
                    await GoToReports(reports);// have no commissioning operation
                    return;
                }
                await SaveReportAndGoToOperation(lastInsertedReport, boiler, commissioningOp);
            }
            else
            {
                await GoToReports(reports);//redirects
            }
        }

        protected void InsertServiceReport(int boilerId, SelectBoilerType boilerType)
        {
            DomainStorage.ServiceReports.InsertServiceReport(new ServiceReport()
            {
                CreatedAt = DateTime.UtcNow,
                BoilerId = boilerId,
                IsComminsion = boilerType == SelectBoilerType.Commissioning
            });

            MainViewModel.RefreshNotificationCount();
        }

        protected async Task GoToReports(List<ServiceReport> reports)
        {
            // The count comes from storage, not from the passed list; only when it is exactly one
            // is the first listed report's id handed to RedirectHelper.
            if (DomainStorage.ServiceReports.GetReportsCount() == 1)
            {
                RedirectHelper.SetServiceId(reports.First().Id);
                await _navigationService.Navigate<ReportsViewModel>();
            }
            else
            {
                await _navigationService.Navigate<ReportsViewModel>();
            }
        }

        protected async Task<ServiceReport> SaveReportAndGoToOperation(ServiceReport savedReport, Boiler boiler, Operation operation)
        {
            // Reloads the report with its sections for the chosen operation when it has no
            // operation logs, or when every log's operation id differs from the report id; the
            // reloaded instance is the one returned.
            if (savedReport.OperationLogs == null || savedReport.OperationLogs.All(ol => ol.Operation.Id != savedReport.Id))
            {
                savedReport = DomainStorage.ServiceReports.GetServiceWithSections(savedReport, operation.Id);
            }

            var req = new OperationContextRequestBy2();
            req.BoilerId = boiler.Id;
            req.BoilerTypeId = boiler.BoilerTypeId;
            req.ReportId = savedReport.Id;
            req.OperationTypeId = operation.Id;

            // The ids are stored before navigation, so they are already set when navigation
            // starts.
            RedirectHelper.SetServiceId(savedReport.Id);
            RedirectHelper.SetMaintenanceOperationContext(req);

            await _navigationService.Navigate<ReportsViewModel>();
            return savedReport;
        }

    }
}
