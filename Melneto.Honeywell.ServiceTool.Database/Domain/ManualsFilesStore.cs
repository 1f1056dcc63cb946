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
            var manualFile = Context.Manuals.GetOne(id);
            return manualFile;
        }

        public List<ManualFile> GetManualsList()
        {
            var manualsList = Context.Manuals.Query().ToList();
            return manualsList;
        }
    }
}
