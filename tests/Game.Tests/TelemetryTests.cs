using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TelemetryTests : EngineTest
{
    static List<PlaytestServer.Request> Since(int count, string path)
    {
        return Server.Requests.GetRange(count, Server.Requests.Count - count).FindAll(r => r.Path == path);
    }

    [Fact]
    public void PlaytestReportsSessionPlayLevelAndEventsWithTheIdsTheServerGave()
    {
        int before = Server.Requests.Count;
        TestSessionScript session = null;
        Host.Build(() =>
        {
            GameObject go = new GameObject("Session");
            go.tag = "Session";
            session = go.AddComponent<TestSessionScript>();
            session.testUrl = ServerUrl;
        });
        FramesUntil(() => session.isReady());
        Assert.Equal("0.1.2", Since(before, "sessions/start")[0].Fields["version"]);

        TestPlayScript play = null;
        TestLevelScript level = null;
        TestEventEffect report = null;
        Host.Build(() =>
        {
            GameObject p = new GameObject("Play");
            p.tag = "Play";
            play = p.AddComponent<TestPlayScript>();
            GameObject l = new GameObject("Level");
            l.tag = "Level";
            level = l.AddComponent<TestLevelScript>();
            level.levelName = "level1";
            report = Make("Zone", new Vector3(3, 0, 4)).AddComponent<TestEventEffect>();
            report.eventType = "eastzone";
            report.target = report.gameObject;
        });
        FramesUntil(() => level.isReady());
        Assert.Equal(session.sessionId.ToString(), Since(before, "plays/start")[0].Fields["sessionID"]);
        Dictionary<string, string> start = Since(before, "levels/start")[0].Fields;
        Assert.Equal(play.playId.ToString(), start["playID"]);
        Assert.Equal("level1", start["levelName"]);
        Assert.True(level.levelPlayId > play.playId && play.playId > session.sessionId);

        report.happen();
        Object.Destroy(level.gameObject);
        Host.Build(() => new GameObject("End").AddComponent<EndTestPlayScript>());
        Host.Frames(2);
        Application.Quit();
        FramesUntil(() => Since(before, "sessions/end").Count == 1);
        FramesUntil(() => Since(before, "plays/end").Count == 1 && Since(before, "events/new").Count == 1 && Since(before, "levels/end").Count == 1);

        Dictionary<string, string> ev = Since(before, "events/new")[0].Fields;
        Assert.Equal(level.levelPlayId.ToString(), ev["levelPlayID"]);
        Assert.Equal("Zone", ev["target"]);
        Assert.Equal("4", ev["pos_z"]);
        Assert.Equal(level.levelPlayId.ToString(), Since(before, "levels/end")[0].Fields["levelPlayID"]);
        Assert.Equal(play.playId.ToString(), Since(before, "plays/end")[0].Fields["playID"]);
        Assert.Equal(session.sessionId.ToString(), Since(before, "sessions/end")[0].Fields["sessionID"]);
    }

    [Fact]
    public void OpacityKeepsItsEventsWhileTheServerIsAwayAndSendsThemOnceItAnswers()
    {
        Server.Stop();
        Opacity.SetLevelName("level1");
        Opacity.SubmitEvent("playerdied", 2.5f);
        Opacity.FeedbackData feedback = new Opacity.FeedbackData { m_Email = "tester@example.com", m_Text = "Too hard" };
        feedback.m_Measures.Add("fun", 4);
        Opacity.SubmitFeedback(feedback);
        Host.Frames(300);
        int before = Server.Requests.Count;
        Server.Start();

        FramesUntil(() => Since(before, "resonance/event/submit/").Count == 1);
        Dictionary<string, string> sent = Since(before, "resonance/feedback/submit/")[0].Fields;
        Assert.Equal("Too hard", sent["text"]);
        Assert.Equal("4", sent["measure_fun"]);
        Assert.Equal("tester@example.com", Since(before, "resonance/user/setemail/")[0].Fields["email"]);
        Dictionary<string, string> init = Since(before, "resonance/session/init/")[0].Fields;
        Assert.Equal("-1", init["user_id"]);
        Assert.Equal("0.1.2", init["version_name"]);
        Dictionary<string, string> ev = Since(before, "resonance/event/submit/")[0].Fields;
        Assert.Equal("playerdied", ev["event_name"]);
        Assert.Equal("2.5", ev["measure_playerdied"]);
        Assert.Equal("level1", ev["level_name"]);
        string user = PlayerPrefs.GetString("OpacityUserID");
        Assert.Equal(user, Since(before, "resonance/user/setsysteminfo/")[0].Fields["user_id"]);
    }
}
