using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using StandIns;

namespace Akuru.Tests;

/// <summary>
/// The licence server and Akuru Online stand-in of stubs/, started for one test on a free port.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly HttpListener _server;

    public StandIn()
    {
        Port = FreePort();
        _server = StandInServer.Start(Port, Path.Combine(AppContext.BaseDirectory, "data"));
    }

    public int Port { get; }

    public string Url => $"http://127.0.0.1:{Port}/";

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose() => _server.Close();
}
