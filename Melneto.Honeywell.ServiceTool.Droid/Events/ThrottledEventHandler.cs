/*
 * Wraps an event handler so that after one call, further events are dropped until the throttle
 * period has passed.
 */
using System;
using System.Threading.Tasks;

namespace Droid.Events
{
    public static class ThrottledEventHandler
    {
        public static EventHandler<T> Create<T>(EventHandler<T> handler, int miliseconds) where T : EventArgs
        {
            return Create(handler, TimeSpan.FromMilliseconds(miliseconds));
        }

        public static EventHandler<T> Create<T>(EventHandler<T> handler, TimeSpan throttle) where T : EventArgs
        {
            // Flag captured by the returned delegate and shared by all its invocations; each
            // Create call gets its own flag.
            var throttling = false;
            return (s, e) =>
            {
                if (throttling)
                    return;

                handler(s, e);
                throttling = true;
                // The flag is cleared from a continuation after the delay, so with 500 ms a second
                // tap at 200 ms is ignored and one at 600 ms is handled.
                Task.Delay(throttle)
                    .ContinueWith(a => throttling = false);
            };
        }
    }
}
