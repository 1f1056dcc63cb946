/*
 * Removes a boiler and everything stored under it from domain storage. Every service report found
 * for the boiler is deleted one at a time by id, and only then is the boiler itself deleted.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using System.IO.Compression;
using System.Runtime.CompilerServices;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain
{
    public class DeleteDatabaseDataService : IDeleteDatabaseDataService
    {
        private IServiceToolDomainStorage _domainStorage;

        public DeleteDatabaseDataService(IServiceToolDomainStorage domainStorage)
        {
            _domainStorage = domainStorage;
        }

        public void DeleteBoilerData(int boilerId)
        {
            // Without storage the call does nothing and reports no failure.
            if (_domainStorage == null) return;

            var serviceReports = _domainStorage.ServiceReports.GetReports(boilerId);
            // A null report list skips straight to deleting the boiler.
            if(serviceReports != null)
            {
                foreach(var report in serviceReports)
                {
                    _domainStorage.ServiceReports.DeleteReport(report.Id);
                }
            }

            // Runs after the report loop, so the boiler's reports are already gone when the boiler
            // is removed.
            _domainStorage.Boilers.DeleteBoiler(boilerId);
        }
    }
}
