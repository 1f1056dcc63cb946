/*
 * Declares storage of the parameters selected for data logging within one operation log. They can
 * be read back as a count, as entities, as ids or as their com recipes, and action lookup by ids
 * is also provided.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IDataLoggingStore
    {
        int GetSelectedParametersCount(int operationLogId);

        IList<DataLoggingSelectedParameter> GetSelectedParameters(int operationLogId);

        IList<int> GetSelectedParameterIds(int operationLogId);

        IList<ComRecipe> GetComRecipesForSelectedParameters(int operationLogId);

        void CleanAndSaveSelectedParameters(int operationLogId, IEnumerable<DataLoggingSelectedParameter> parametersToSave);

        /// <summary>
        /// Action here is the entity type from the imported entity namespaces, not System.Action,
        /// because System is not imported in this file.
        /// </summary>
        IList<Action> GetActions(IList<int> actionIds);
    }
}
