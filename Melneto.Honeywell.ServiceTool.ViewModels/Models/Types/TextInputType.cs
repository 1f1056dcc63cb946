/*
 * Four text input kinds: plain text, number, email and password.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.Types
{
  public enum TextInputType
  {
    Text,
    Number,
    Email,
    Password
  }
}
