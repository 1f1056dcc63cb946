/*
 * Adds a settable, nullable integer progress to the titled update dialog.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
  public interface IUpdateLoadingDialog : IUpdateDialog
  {
    int? Progress { get; set; }
  }
}
