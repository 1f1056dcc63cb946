/*
 * Compares two error recipe pairs by the Key and RcpId of their ErrorRecipe only, ignoring the
 * duration recipe. A null pair on either side gives false, and both ErrorRecipe values must be
 * set.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions
{
    public static class HistoryErrorRecipePairExtensions
    {
        public static bool Equals(this HistoryErrorRecipePair pair, HistoryErrorRecipePair compared)
        {
            if (pair == null || compared == null)
            {
                return false;
            }

            return pair.ErrorRecipe.Key == compared.ErrorRecipe.Key &&
                   pair.ErrorRecipe.RcpId == compared.ErrorRecipe.RcpId;
        }
    }
}
