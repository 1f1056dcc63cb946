/*
 * Holds two ComRecipe references, one for an error and one for its duration.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers
{
    public class HistoryErrorRecipePair
    {
        public ComRecipe ErrorRecipe { get; set; }

        public ComRecipe DurationRecipe { get; set; }
    }
}
