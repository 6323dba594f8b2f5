/*
 * Checks playtest reporting against the test server: session, play and level scripts each start
 * once the server answers, and each start carries the id of the one above it. Quitting in a level
 * ends all three and sends the zone event, and the last level ends the play. Opacity keeps events
 * and feedback while the server is stopped and sends them once it answers. Other tests' requests
 * may still come in, so each is matched by its ids or fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Telemetry and playtest reporting.
/// </summary>
public class TelemetryTests : EngineTest
{
    /// <summary>The main menu, with its session pointed at the server, once the session has started.</summary>
    static TestSessionScript StartSession()
    {
        // No frame runs yet, so testUrl is set before the session script's first frame.
        Host.LoadScene("MainMenu");
        TestSessionScript session = Find("Session").GetComponent<TestSessionScript>();
        session.testUrl = ServerUrl;
        FramesUntil(() => session.isReady());
        return session;
    }

    [Fact]
    public void APlaytestReportsSessionPlayLevelAndEventsAndEndsThemAllWhenTheGameQuitsInALevel()
    {
        int before = Server.Requests.Count;
        TestSessionScript session = StartSession();
        // The version goes out with the session start.
        Assert.Equal("0.1.2", Since(before, "sessions/start")[0].Fields["version"]);

        Program.ClickLabel("Play");
        TestPlayScript play = Find("Play").GetComponent<TestPlayScript>();
        FramesUntil(() => Application.loadedLevelName == "level1");
        TestLevelScript level = Find("Level").GetComponent<TestLevelScript>();
        FramesUntil(() => level.isReady());
        // plays/start carries the session id, and levels/start carries the play id.
        Assert.Equal(session.sessionId.ToString(), Since(before, "plays/start")[0].Fields["sessionID"]);
        Dictionary<string, string> start = Since(before, "levels/start")[0].Fields;
        Assert.Equal(play.playId.ToString(), start["playID"]);
        Assert.Equal("level1", start["levelName"]);
        // Each id is larger than the one above it.
        Assert.True(level.levelPlayId > play.playId && play.playId > session.sessionId);

        // Entering EastZone sends an eastzone event, with pos_z sent as text "-2".
        Find("Player").transform.position = new Vector3(10, 0, -2);
        Host.Frame();
        // Quitting ends the session, play and level, each matched by its id.
        Application.Quit();
        // Other tests' requests may still arrive, so each one is found by its ids.
        string levelPlayId = level.levelPlayId.ToString();
        FramesUntil(() => Since(before, "sessions/end").Exists(r => r.Fields["sessionID"] == session.sessionId.ToString())
            && Since(before, "plays/end").Exists(r => r.Fields["playID"] == play.playId.ToString())
            && Since(before, "levels/end").Exists(r => r.Fields["levelPlayID"] == levelPlayId)
            && Since(before, "events/new").Exists(r => r.Fields["levelPlayID"] == levelPlayId));
        Dictionary<string, string> ev = Since(before, "events/new").Find(r => r.Fields["levelPlayID"] == levelPlayId).Fields;
        Assert.Equal("eastzone", ev["eventType"]);
        Assert.Equal("Player", ev["target"]);
        Assert.Equal("-2", ev["pos_z"]);
    }

    [Fact]
    public void TheLastLevelEndsThePlay()
    {
        int before = Server.Requests.Count;
        StartSession();
        Program.ClickLabel("Play");
        TestPlayScript play = Find("Play").GetComponent<TestPlayScript>();
        FramesUntil(() => play.isReady());
        // Loading from currentLevel 1 sends the play's end and removes the Play object.
        LevelProgression.Instance.currentLevel = 1;
        LevelProgression.Instance.load();
        FramesUntil(() => Since(before, "plays/end").Exists(r => r.Fields["playID"] == play.playId.ToString()));
        Assert.Null(Find("Play"));
    }

    [Fact]
    public void OpacityKeepsItsEventsWhileTheServerIsAwayAndSendsThemOnceItAnswers()
    {
        // With the server stopped, events and feedback cannot be sent for 300 frames.
        Server.Stop();
        Opacity.SetLevelName("level1");
        Opacity.SubmitEvent("playerdied", 2.5f);
        Opacity.FeedbackData feedback = new Opacity.FeedbackData { m_Email = "tester@example.com", m_Text = "Too hard" };
        feedback.m_Measures.Add("fun", 4);
        Opacity.SubmitFeedback(feedback);
        Host.Frames(300);
        // Counting starts after the outage, so only the resent requests are matched.
        int before = Server.Requests.Count;
        Server.Start();

        // Other tests' requests may still arrive, so the event is found by its fields.
        System.Predicate<PlaytestServer.Request> died = r => r.Fields["event_name"] == "playerdied" && r.Fields["level_name"] == "level1" && r.Fields["measure_playerdied"] == "2.5";
        FramesUntil(() => Since(before, "resonance/event/submit/").Exists(died) && Since(before, "resonance/feedback/submit/").Count == 1);
        Dictionary<string, string> sent = Since(before, "resonance/feedback/submit/")[0].Fields;
        Assert.Equal("Too hard", sent["text"]);
        Assert.Equal("4", sent["measure_fun"]);
        Assert.Equal("tester@example.com", Since(before, "resonance/user/setemail/")[0].Fields["email"]);
        // After the outage the session init is sent with user id -1 and the version, and the
        // system info with the stored OpacityUserID.
        Assert.Contains(Since(before, "resonance/session/init/"), r => r.Fields["user_id"] == "-1" && r.Fields["version_name"] == "0.1.2");
        string user = PlayerPrefs.GetString("OpacityUserID");
        Assert.Contains(Since(before, "resonance/user/setsysteminfo/"), r => r.Fields["user_id"] == user);
    }
}
