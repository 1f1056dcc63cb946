/*
 * Five data logging states, from Busy and Idle to InvalidLoggingId.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public enum DataLoggingStatus
  {
    Busy,
    Idle,
    Logging,
    Paused,
    InvalidLoggingId
  }
}
