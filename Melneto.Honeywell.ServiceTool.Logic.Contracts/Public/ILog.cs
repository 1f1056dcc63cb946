/*
 * Declares a single method that logs one message string.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Public
{
    public interface ILog
    {
        void Log(string msg);
    }
}
