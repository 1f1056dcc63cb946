/*
 * Declares string lookup by key, dependent object type and id, where every argument is required.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IDatabaseLocalizedStrings2DStore
    {
        string GetLocalizedStringKey(string key,DependentObjectTypes depObjType, int depObjId);
    }
}
