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
/// free port of 127.0.0.1. Tests that use it join its collection, since the container is process-wide.
/// </summary>
public sealed class ComboxDeviceFixture : IDisposable
{
    public const string DatabasePassword = "combox-db-password";

    public ComboxDeviceFixture(string rolePassword = null)
    {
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

    /// <summary>Closes the app started on the stand-in (its screens stop their Combox reads) and stops the stand-in.</summary>
    public void Dispose()
    {
        AndroidHost.CloseApplication();
        Device.Dispose();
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
