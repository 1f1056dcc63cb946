/*
 * Runs a callback over and over on a background task until the timer is cancelled or disposed.
 * Each constructor checks its arguments and starts a loop that invokes the callback, logs any
 * exception it throws, then waits the given period. Dispose sets IsDisposed and, on an explicit
 * dispose, cancels the token so that the pending delay ends at once. The wait starts only after
 * the callback finishes, so a 1000 ms period with a 300 ms callback gives about 1300 ms between
 * starts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels
{
    public class Timer : CancellationTokenSource
    {
        public bool IsDisposed { get; private set; }

        public Timer(Func<Task> callback, int millisecondsPeriod)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            if (millisecondsPeriod <= 0)
            {
                throw new ArgumentException($"Parameter {nameof(millisecondsPeriod)} has to be greather then 0.");
            }

            // Both flags are checked before each call, so the loop stops after at most one more
            // delay once either flag is set.
            Task.Factory.StartNew(async () =>
            {
                while (!IsDisposed && !IsCancellationRequested)
                {
                    try
                    {
                        await callback.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Logger.Logger.Log_Exception(ex);
                    }
                    // When the token is cancelled, this delay throws TaskCanceledException outside
                    // the try block, which ends the loop.
                    await Task.Delay(millisecondsPeriod, Token);
                }
            }, TaskCreationOptions.LongRunning);
        }

        public Timer(Action callback, int millisecondsPeriod)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            if (millisecondsPeriod <= 0)
            {
                throw new ArgumentException($"Parameter {nameof(millisecondsPeriod)} has to be greather then 0.");
            }

            Task.Factory.StartNew(async () =>
            {
                while (!IsDisposed && !IsCancellationRequested)
                {
                    try
                    {
                        // The synchronous callback blocks the loop until it returns.
                        callback.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Logger.Logger.Log_Exception(ex);
                    }
                    await Task.Delay(millisecondsPeriod, Token);
                }
            }, TaskCreationOptions.LongRunning);
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;

                // When disposing is false, only the flag is set, and the loop exits at its next
                // check.
                if (disposing)
                {
                    Cancel();
                }
            }
        }
    }
}
