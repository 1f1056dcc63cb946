/*
 * Declares asynchronous retrieval of runtime errors with their times for one boiler type. Current
 * errors come through a com recipe and history errors through recipe pairs, which can be fetched
 * as a list or one at a time. Every method takes a cancellation token that defaults to none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface IRuntimeErrorCommunicationService
    {
        Task<List<RuntimeErrorInfo>> GetDatabaseErrorsWithTime(ComRecipe comRecipe, int boilerTypeId, CancellationToken cancellationToken = default);

        Task<List<RuntimeErrorInfo>> GetDatabaseHistoryErrorsWithTime(IList<HistoryErrorRecipePair> historyRecipes, int boilerTypeId, CancellationToken cancellationToken = default);

        Task<RuntimeErrorInfo> GetDatabaseHistoryErrorWithTime(HistoryErrorRecipePair historyRecipe, int boilerTypeId, CancellationToken cancellationToken = default);

        /// <summary>
        /// This method has no result. The Get method below, which takes the same arguments, returns
        /// a RuntimeErrorInfo.
        /// </summary>
        Task RequestDatabaseHistoryErrorWithTime(HistoryErrorRecipePair historyRecipe, int boilerTypeId, CancellationToken cancellationToken = default);

        Task<RuntimeErrorInfo> GetRequestedDatabaseHistoryErrorWithTime(HistoryErrorRecipePair historyRecipe, int boilerTypeId, CancellationToken cancellationToken = default);
    }
}
