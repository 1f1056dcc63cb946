/*
 * Six detail cell input kinds, including date-time and IP configuration inputs.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.Types
{
  public enum DetailCellInputType
  {
    MoreType,
    PlusType,
    ChevronType,
    DateTimeUpdateInput,
    DateTimeInput,
    IPConfigInput
  }
}
