/*
 * Declares access to manual file entities, either as a full list or one at a time by id.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IManualsFilesStore
    {
       List<ManualFile> GetManualsList();

       ManualFile GetManualFile(int id);
    }
}
