/*
 * A semaphore that remembers its starting count and can take several permits in sequence.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    class WaitableSemaphoreSlim : SemaphoreSlim
    {
        public int InitialCount { get; }

        public WaitableSemaphoreSlim(int initialCount) : base(initialCount) => InitialCount = initialCount;

        public async Task WaitCountAsync(int waitCount)
        {
            // Permits are taken one at a time. A count of zero or less returns at once.
            for (var i = 0; i < waitCount; i++)
                await WaitAsync();
        }
    }
}
