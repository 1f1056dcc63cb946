/*
 * Two thin cell models for error history, one over ActionInputParameterCellModel and one over
 * ActionEnumInputParameterCellModel. Each only hands its ActionParameterCellInitializer to its
 * base constructor and adds no members of its own.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using JetBrains.Annotations;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells
{
    public class ErrorHistoryCellModel : ActionInputParameterCellModel
    {
        public ErrorHistoryCellModel([NotNull] ActionParameterCellInitializer initializer)
            : base(initializer)
        {
        }
    }

    public class ErrorHistoryEnumCellModel : ActionEnumInputParameterCellModel
    {
        public ErrorHistoryEnumCellModel(ActionParameterCellInitializer initializer) : base(initializer)
        {
        }
    }
}
