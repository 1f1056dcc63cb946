/*
 * Reads and replaces the parameters chosen for data logging under one operation log, where every
 * query filters DataLoggingSelectedParameters by OperationLogId. The reads return different
 * amounts of data: a count, a plain list of parameter ids, the linked ComRecipes, or full entities
 * with Parameter, Action, enum choices and ComRecipe attached. Saving deletes all rows stored for
 * the log and then inserts the given ones, so the supplied set replaces the old one. Actions are
 * looked up one id at a time.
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
    public class DataLoggingStore : StoreBase<IServiceToolDbContext>, IDataLoggingStore
    {
        /// <inheritdoc />
        public int GetSelectedParametersCount(int operationLogId)
        {
            // The count is taken in the query, so no rows are loaded, and it yields 0 for a log
            // with no selections.
            var selectedParamsCount = Context.DataLoggingSelectedParameters.Query()
                .Count(x => x.OperationLogId == operationLogId);

            return selectedParamsCount;
        }

        /// <inheritdoc />
        public IList<DataLoggingSelectedParameter> GetSelectedParameters(int operationLogId)
        {
            // The query is materialised first so the child loads below fill the same in-memory
            // objects that are returned.
            var selectedParams = Context.DataLoggingSelectedParameters.Query()
                .Where(x => x.OperationLogId == operationLogId)
                .ToList();

            // Parameter and Action are each loaded with one call for the whole list, not one call
            // per row.
            Context.LoadChildren(selectedParams, x => x.Parameter);
            Context.LoadChildren(selectedParams, x => x.Action);
            
            foreach (var selectedParameter in selectedParams)
            {
                Context.LoadChildren(selectedParameter.Parameter, ol => ol.ParameterValueEnum);

                // Enum choices are loaded only for parameters that have a value enum, since
                // ParameterValueEnum stays null for the rest.
                if (selectedParameter.Parameter.ParameterValueEnum != null)
                {
                    Context.LoadChildren(selectedParameter.Parameter.ParameterValueEnum, ol => ol.ParameterValueEnumChoices);
                }
            }

            // ComRecipe is assigned by looking up ComRecipeKey, with one GetOne per selected
            // parameter, all run inside RunInTransaction.
            Context.RunInTransaction(() =>
            {
                foreach (var o in selectedParams)
                {
                    o.Parameter.ComRecipe = Context.ComRecipes.GetOne(o.Parameter.ComRecipeKey);
                }
            });

            return selectedParams.ToList();
        }

        /// <inheritdoc />
        public IList<int> GetSelectedParameterIds(int operationLogId)
        {
            // Only ParameterId is projected, so repeated ids stay in the list, and a log with no
            // selections gives an empty list.
            var selectedParameterIds = Context.DataLoggingSelectedParameters.Query()
                .Where(x => x.OperationLogId == operationLogId)
                .Select(x => x.ParameterId)
                .ToList();

            return selectedParameterIds;
        }

        /// <inheritdoc />
        public IList<ComRecipe> GetComRecipesForSelectedParameters(int operationLogId)
        {
            var selectedParams = Context.DataLoggingSelectedParameters.Query()
                .Where(x => x.OperationLogId == operationLogId)
                .ToList();

            Context.LoadChildren(selectedParams, sp => sp.Parameter);
            // The second load follows each loaded Parameter to its ComRecipe, so it must run after
            // the Parameter load.
            Context.LoadChildren(selectedParams.Select(sp => sp.Parameter), p => p.ComRecipe);

            // There is no Distinct, so the result has one entry per selected parameter in row
            // order, and a recipe shared by two parameters appears twice.
            return selectedParams.Select(x => x.Parameter.ComRecipe).ToList();
        }

        /// <inheritdoc />
        public void CleanAndSaveSelectedParameters(int operationLogId, IEnumerable<DataLoggingSelectedParameter> parametersToSave)
        {
            // The rows are materialised before their Ids are boxed as object, which is the key
            // form passed to DeleteAll.
            var parametersToClean = Context.DataLoggingSelectedParameters.Query()
                .Where(x => x.OperationLogId == operationLogId)
                .ToList()
                .Select(x => (object)x.Id)
                .ToList();

            // DeleteAll is skipped when the log has no stored rows.
            if (parametersToClean.Any())
            {
                Context.DataLoggingSelectedParameters.DeleteAll(parametersToClean);
            }

            // Inserts run after the delete, so the old set never mixes with the new one. Items are
            // inserted as given: their OperationLogId is neither set nor checked here, and an
            // empty parametersToSave leaves the log with no rows.
            Context.RunInTransaction(() =>
            {
                foreach (var selectedParameter in parametersToSave)
                {
                    Context.DataLoggingSelectedParameters.Insert(selectedParameter);
                }
            });
        }

        /// <inheritdoc />
        public IList<Action> GetActions(IList<int> actionIds)
        {
            // Each id is fetched separately and in input order, so the result is as long as
            // actionIds and repeats an action for a repeated id.
            return actionIds.Select(x => Context.Actions.GetOne(x)).ToList();
        }
    }
}
