/*
 * Checkbox states with aliases: Unchecked equals Uncheck, Undefined equals NotResolved.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
  public enum CheckboxState
  {
    Uncheck,
    Checked,
    NotResolved,
    Unchecked = Uncheck,
    Undefined = NotResolved
  }
}
