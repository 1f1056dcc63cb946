using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    /// <summary>
    /// A started Combox operation of a cell or a parameter
    /// </summary>
    public class ActionOperation
    {
        /// <summary>
        /// Awaiting it waits for the operation; it stays null until assigned.
        /// </summary>
        public Task Action { get; set; }
    }

    /// <summary>
    /// A started Combox operation that gives a result
    /// </summary>
    public class ActionOperation<T>
    {
        /// <summary>
        /// Awaiting it yields the operation's result.
        /// </summary>
        public Task<T> Action { get; set; }
    }
}
