using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its own PlayerPrefs file. All web requests go through the
/// playtest server stand-in on a free loopback port, as the example's go through http_proxy.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected static readonly PlaytestServer Server;

    static EngineTest()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server = new PlaytestServer(port);
        Server.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    protected static string ServerUrl { get { return "http://127.0.0.1:" + Server.Port + "/"; } }

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".prefs"));
        Host.Reset();
        Screen.SetResolution(1024, 768, false);
    }

    public void Dispose()
    {
        Host.Reset();
        File.Delete(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
    }

    protected static GameObject Make(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    /// <summary>Runs frames until the condition holds, giving replies from the server time to arrive.</summary>
    protected static void FramesUntil(Func<bool> condition)
    {
        for (int i = 0; i < 1000 && !condition(); i++)
        {
            Host.Frame();
            Thread.Sleep(2);
        }
        Assert.True(condition());
    }
}
