/*
 * Reads and replaces the parameters chosen for graphing under one operation log, filtering
 * GraphSelectedParameters by OperationLogId. Saving first deletes every stored row for the log and
 * then inserts the supplied rows, so each save fully replaces the previous set. Actions are
 * fetched by id in the order given.
 */
using System.Linq;
using System.Collections.Generic;

using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
    public class GraphParametersStore : StoreBase<IServiceToolDbContext>, IGraphParametersStore
    {
        /// <inheritdoc />
        public IList<int> GetSelectedParameterIds(int operationLogId)
        {
            // Only ParameterId is projected, so a log with no rows gives an empty list and
            // repeated ids are kept.
            var selectedParameterIds = Context.GraphSelectedParameters.Query()
                .Where(x => x.OperationLogId == operationLogId)
                .Select(x => x.ParameterId)
                .ToList();

            return selectedParameterIds;
        }

        /// <inheritdoc />
        public void CleanAndSaveSelectedParameters(int operationLogId, IEnumerable<GraphSelectedParameter> parametersToSave)
        {
            // The rows are materialised and their Ids are boxed as object for DeleteAll.
            var parametersToClean = Context.GraphSelectedParameters.Query()
                .Where(x => x.OperationLogId == operationLogId)
                .ToList()
                .Select(x => (object)x.Id)
                .ToList();

            if (parametersToClean.Any())
            {
                Context.GraphSelectedParameters.DeleteAll(parametersToClean);
            }

            // Inserts follow the delete and take items as given, without setting or checking
            // OperationLogId against the argument.
            Context.RunInTransaction(() =>
            {
                foreach (var selectedParameter in parametersToSave)
                {
                    Context.GraphSelectedParameters.Insert(selectedParameter);
                }
            });
        }

        /// <inheritdoc />
        public IList<Action> GetActions(IList<int> actionIds)
        {
            // One GetOne runs per id, so the result matches actionIds in length and order.
            return actionIds.Select(x => Context.Actions.GetOne(x)).ToList();
        }
    }
}
