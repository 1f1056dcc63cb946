/*
 * Declares one asynchronous operation that restores Combox state and takes no arguments.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts
{
    public interface ICommunicationRestoreService
    {
        Task RestoreComboxState();
    }
}
