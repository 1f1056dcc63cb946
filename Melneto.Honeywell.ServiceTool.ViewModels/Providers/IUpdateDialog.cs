/*
 * Dialog handle adding a settable title to IDialog's Close.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
  public interface IUpdateDialog : IDialog
  {
    string Title { get; set; }
  }
}
