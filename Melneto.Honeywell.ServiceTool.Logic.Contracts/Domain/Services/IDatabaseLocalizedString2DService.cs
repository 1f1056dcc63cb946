/*
 * Declares localized string lookup by key, optionally narrowed to a dependent object type and id.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface IDatabaseLocalizedString2DService
    {
        /// <summary>
        /// The defaults None and 0 let callers pass only a key.
        /// </summary>
        string GetLocalizedString(string key, DependentObjectTypes depObjType = DependentObjectTypes.None, int depObjId = 0);
    }
}
