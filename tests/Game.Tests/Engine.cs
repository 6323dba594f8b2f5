using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with the example's scenes and its own PlayerPrefs file, and fails when a script
/// threw or a scene could not be loaded. All web requests go through the playtest server stand-in on a free loopback
/// port, as the example's go through http_proxy.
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
        Scenes.Register();
    }

    public void Dispose()
    {
        string[] errors = Host.Errors.ToArray();
        Host.Reset();
        File.Delete(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
        Assert.Empty(errors);
    }

    /// <summary>Loads the scene and runs its first frame.</summary>
    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        Host.Frame();
    }

    protected static GameObject Find(string name)
    {
        return Host.Objects().Find(go => go.name == name);
    }

    protected static int Count(string name)
    {
        return Host.Objects().FindAll(go => go.name == name).Count;
    }

    /// <summary>Puts the mouse over a point of the world.</summary>
    protected static void Aim(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.SetMouse(screen.x, screen.y);
    }

    /// <summary>The requests that came after the first count, to that path.</summary>
    protected static List<PlaytestServer.Request> Since(int count, string path)
    {
        List<PlaytestServer.Request> requests = Server.Requests;
        return requests.GetRange(count, requests.Count - count).FindAll(r => r.Path == path);
    }

    /// <summary>Runs frames until the condition holds, giving replies from the server time to arrive.</summary>
    protected static void FramesUntil(Func<bool> condition)
    {
        for (int i = 0; i < 5000 && !condition(); i++)
        {
            Host.Frame();
            Thread.Sleep(2);
        }
        Assert.True(condition());
    }
}
