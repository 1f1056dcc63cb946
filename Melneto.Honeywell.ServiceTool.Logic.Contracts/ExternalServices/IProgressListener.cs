/*
 * Declares one settable integer progress value for reporting how much work is done.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices
{
    public interface IProgressListener
    {
        int Progress { get; set; }
    }
}
