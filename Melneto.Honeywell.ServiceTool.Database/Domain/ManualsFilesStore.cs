/*
 * Gives direct access to manual file records, either a single record by id or every stored record.
 */
using System.Collections.Generic;

using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
    public class ManualsFilesStore : StoreBase<IServiceToolDbContext>, IManualsFilesStore
    {
        public ManualFile GetManualFile(int id)
        {
            // The record is passed straight back from GetOne, with no child loading or null check
            // here.
            return Context.Manuals.GetOne(id);
        }

        public List<ManualFile> GetManualsList()
        {
            // The whole Manuals table is loaded into memory, without filtering or ordering.
            return Context.Manuals.Query().ToList();
        }
    }
}
