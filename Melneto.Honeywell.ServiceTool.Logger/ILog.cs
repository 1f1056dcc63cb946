/*
 * Declares the one-method text sink that Logger's public helpers write to.
 */
namespace Melneto.Honeywell.ServiceTool.Logger
{
    public interface ILog
    {
        void Log(string msg);
    }
}
