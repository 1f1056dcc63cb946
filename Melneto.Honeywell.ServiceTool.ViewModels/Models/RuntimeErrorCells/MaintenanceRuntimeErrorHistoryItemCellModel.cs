/*
 * Runtime error history item cell that passes its RuntimeErrorInfo and HistoryErrorRecipePair
 * unchanged to RuntimeErrorHistoryItemCellModel and declares no behaviour of its own.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using JetBrains.Annotations;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells
{
    public class MaintenanceRuntimeErrorHistoryItemCellModel : RuntimeErrorHistoryItemCellModel
    {
        public MaintenanceRuntimeErrorHistoryItemCellModel([NotNull] RuntimeErrorInfo runtimeErrorInfo,
            [NotNull] HistoryErrorRecipePair recipe) : base(runtimeErrorInfo, recipe)
        {
        }
    }
}
