/*
 * Multi-select list contract: a mode toggle, selected count, item presence and an async delete
 * command.
 */
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base
{
  public interface IMultiSelectViewModel
  {
    IMvxAsyncCommand DeleteSelectedCommand { get; }

    bool AnyItems { get; }

    int NumberOfSelectItems { get; }

    bool MultiSelectModeEnabled { get; set; }
  }
}
