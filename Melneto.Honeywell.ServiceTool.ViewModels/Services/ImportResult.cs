/*
 * Import outcome codes; Success is zero, the enum's default value.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public enum ImportResult
  {
    Success,
    DatabaseNotCompatible,
    FileNotValid,
    ImportFailed,
    SignatureNotValid
  }
}
