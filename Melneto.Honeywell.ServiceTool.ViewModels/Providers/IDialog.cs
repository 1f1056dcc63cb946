/*
 * Minimal dialog handle whose single member closes it; update dialogs extend it.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
  public interface IDialog
  {
    void Close();
  }
}
