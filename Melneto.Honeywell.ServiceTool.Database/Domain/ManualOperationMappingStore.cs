/*
 * Finds the manual linked to a pair of operation type and boiler type, returning null when no
 * mapping row matches.
 */
using System.Linq;

using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
    internal class ManualOperationMappingStore : StoreBase<IServiceToolDbContext>, IManualOperationMappingStore
    {
        public int? GetManualId(int operationTypeId, int boilerTypeId)
        {
            // Only the first matching row is used, so if the pair appears more than once, the
            // other rows are ignored.
            var operationMapping = Context.ManualOperationMappings.Query()
                .Where(x => x.OperationId == operationTypeId && x.BoilerTypeId == boilerTypeId)
                .FirstOrDefault();

            if (operationMapping != null)
            {
                return operationMapping.ManualId;
            }

            return null;
        }
    }
}
