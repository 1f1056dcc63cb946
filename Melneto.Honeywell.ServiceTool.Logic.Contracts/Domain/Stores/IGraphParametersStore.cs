/*
 * Declares storage of the parameters selected for graphing per operation log. It has the same save
 * and id read shape as the data logging store, plus action lookup by ids.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IGraphParametersStore
    {
        void CleanAndSaveSelectedParameters(int operationLogId, IEnumerable<GraphSelectedParameter> parametersToSave);

        IList<Action> GetActions(IList<int> actionIds);

        IList<int> GetSelectedParameterIds(int operationLogId);
    }
}
