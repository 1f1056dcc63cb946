/*
 * Error-history cell model that adds nothing to ErrorHistoryCellModel and passes its initializer
 * straight to the base constructor.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using JetBrains.Annotations;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells
{
    public class BoilerHistoryCellModel : ErrorHistoryCellModel
    {
        public BoilerHistoryCellModel([NotNull] ActionParameterCellInitializer initializer) : base(initializer)
        {
        }
    }
}
