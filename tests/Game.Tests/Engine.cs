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

    protected static Camera MainCamera(Vector3 position, Quaternion rotation)
    {
        GameObject cam = Make("Main Camera", position);
        cam.tag = "MainCamera";
        cam.transform.rotation = rotation;
        return cam.AddComponent<Camera>();
    }

    /// <summary>Clicks the middle of the control last drawn with that text, in the next frame.</summary>
    protected static void Click(string label)
    {
        GUIEntry entry = GUI.Drawn.FindLast(e => e.Text == label);
        Assert.NotNull(entry);
        Input.Click(entry.Rect.x + entry.Rect.width / 2, entry.Rect.y + entry.Rect.height / 2);
        Host.Frame();
    }

    protected static LevelProgression Progression(int currentLevel, params string[] levels)
    {
        LevelProgression progression = new GameObject("LevelProgression").AddComponent<LevelProgression>();
        progression.levels = levels;
        progression.currentLevel = currentLevel;
        return progression;
    }

    /// <summary>Registers scenes that hold only their name's LevelProgression.</summary>
    protected static void RegisterScenes(params string[] names)
    {
        foreach (string name in names)
            Host.RegisterScene(name, () => Progression(0, "level1", "level2"));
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
