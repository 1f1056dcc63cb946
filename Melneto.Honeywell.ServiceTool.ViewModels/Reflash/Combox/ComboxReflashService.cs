/*
 * Runs the Combox reflash tasks from ComboxReflashStore in sequence, awaiting each one before
 * starting the next.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox
{
    public class ComboxReflashService : ReflashService
    {
        private readonly ComboxReflashStore _reflashStore;

        protected ComboxReflashStore ReflashStore => _reflashStore;

        public ComboxReflashService(IUserInteractionProvider userInteractionProvider, ComboxReflashStore reflashStore) : base(userInteractionProvider)
        {
            _reflashStore = reflashStore;
        }

        /// <summary>
        /// The foreach reads the queue in insertion order without dequeuing, so the tasks remain
        /// queued. A UIException stops the remaining tasks and is shown as a message, and Reflash
        /// then returns normally. Every other exception, including ReflashEndsException and
        /// ComboxLostConnectionException, reaches the caller.
        /// </summary>
        public async Task Reflash()
        {
            try
            {
                foreach (var task in ReflashStore.ReflashTasks)
                {
                    await task.Execute();
                }
            }
            catch (UIException e)
            {
                await _userInteractionProvider.MessageAsync(e.Message);
            }
            catch (ReflashEndsException)
            {
                throw;
            }
            catch (ComboxLostConnectionException)
            {
                throw;
            }
        }
    }
}
