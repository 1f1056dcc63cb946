/*
 * Adds settable subtitle and body text to the progress-bearing update dialog.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
  public interface IUpdateTextLoadingDialog : IUpdateLoadingDialog
  {
    string SubTitle { get; set; }

    string Text { get; set; }
  }
}
