/*
 * Carries one status poll's result to a callback: response or caught exception, plus a stop flag.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.FirmwareUpdaters
{
  internal class FirmwareUpdateActionResult
  {
    public bool Stop { get; set; }
    public OverTheAirUpdateStatusData Response { get; set; }
    public Exception Error { get; set; }
  }
}
