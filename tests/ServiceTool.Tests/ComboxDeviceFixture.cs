using System.Net;
using System.Net.Sockets;
using Android.App;
using ComboxDevice;
using Melneto.Honeywell.ServiceTool.ComboxClient;
using Melneto.Honeywell.ServiceTool.Logger;
using MvvmCross.IoC;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>
/// Test helper: a new Mvx container with a log (as the app registers one at start) and the Combox stand-in on a
/// free port of 127.0.0.1. Tests that use it join its collection, since the container is process-wide. The test
/// drives the app from then on as from the app's main thread (AppWork), so that its end can wait for the app's work.
/// </summary>
public sealed class ComboxDeviceFixture : IDisposable
{
    public const string DatabasePassword = "combox-db-password";

    private readonly AppWork _appWork = new AppWork();

    public ComboxDeviceFixture(string rolePassword = null)
    {
        // Set before the app starts, so the async work the app begins from this thread is posted
        // to AppWork.
        SynchronizationContext.SetSynchronizationContext(_appWork);
        // A fresh container for each fixture. The app expects a log to be registered, and this one
        // discards everything.
        MvxIoCProvider.Initialize().RegisterSingleton<ILog>(new NoLog());
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Device = new ComboxDeviceServer(port, DatabasePassword, rolePassword);
    }

    public ComboxDeviceServer Device { get; }

    /// <summary>The client as the app builds it, its address set to the stand-in's.</summary>
    public ComboxClient CreateClient()
    {
        var client = new ComboxClient();
        client.Configuration.HostUrl = Device.HostUrl;
        return client;
    }

    /// <summary>Waits until the work the app has started (its sends, a page's resume) has ended.</summary>
    public void WaitForTheApp() => _appWork.WaitForEnd();

    /// <summary>Closes the app started on the stand-in (its screens stop their Combox reads), waits until the work
    /// the app started has ended, ends its process and stops the stand-in.</summary>
    public void Dispose()
    {
        AndroidHost.CloseApplication();
        WaitForTheApp();
        AndroidHost.EndProcess();
        Device.Dispose();
    }

    /// <summary>The app's main thread as a test drives it: the work the app starts from it (its async void methods,
    /// the continuations of its awaits) is counted while it runs, and a failure in it is kept.</summary>
    internal sealed class AppWork : SynchronizationContext
    {
        /// <summary>
        /// Per thread: it counts the callbacks running on the thread that reads it, so a wait from
        /// inside app work leaves its own work out.
        /// </summary>
        [ThreadStatic]
        private static int _running;

        private int _count;
        private Exception _failure;

        /// <summary>
        /// Callbacks run on pool threads, so the count is changed atomically.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref _count);

        public override void OperationCompleted() => Interlocked.Decrement(ref _count);

        public override void Post(SendOrPostCallback callback, object state)
        {
            // Counted when the work is posted, not when it runs, so a wait never sees zero while
            // work is still queued.
            OperationStarted();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Awaits inside the callback post back to this context, and their work is counted
                // too.
                SetSynchronizationContext(this);
                _running++;
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    // Only the first failure is kept. The exception is caught so it does not
                    // escape on a pool thread.
                    _failure ??= e;
                }
                finally
                {
                    _running--;
                    // Cleared because the pool thread goes on to run other work.
                    SetSynchronizationContext(null);
                    OperationCompleted();
                }
            });
        }

        /// <summary>Waits until the app's work, the caller's own aside, has ended (10 s at most); fails with the
        /// first failure of that work.</summary>
        public void WaitForEnd()
        {
            // All work has ended when the count equals the caller's own running callbacks. Called
            // from inside one callback: count 1, running 1, so the wait is over.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref _count) == _running, TimeSpan.FromSeconds(10)), "The app's work went on for 10 s");
            Assert.True(_failure == null, $"The app's work failed: {_failure}");
        }
    }

    private sealed class NoLog : ILog
    {
        public void Log(string msg)
        {
        }
    }
}

[CollectionDefinition(nameof(ComboxDeviceFixture), DisableParallelization = true)]
public class ComboxDeviceCollection
{
}
