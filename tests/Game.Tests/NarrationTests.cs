using UnityEngine;
using Xunit;

/// <summary>
/// Narration and subtitles (J18, J19).
/// </summary>
public class NarrationTests : EngineTest
{
    static string Subtitle()
    {
        return NarrationManager.Instance.guiText.text;
    }

    [Fact]
    public void NarrationsPlayInPriorityOrderWithTheirSubtitlesInTime()
    {
        NarrationManager narrator = NarrationManager.Instance;
        narrator.Append(Scenes.MakeNarration("later", 2, 1, "A1", "A2"));
        narrator.Append(Scenes.MakeNarration("first", 1, 0.5f, "B1"));
        Host.Frame();
        Assert.Equal("B1", Subtitle());
        Assert.Equal(4, Host.Objects().FindAll(go => go.name == "offsetText" && go.guiText.text == "B1").Count);
        Host.Frames(26);
        Assert.Equal("A1", Subtitle());
        Host.Frames(26);
        Assert.Equal("A2", Subtitle());
        Assert.True(narrator.IsCurrentlyPlaying());
        Host.Frames(26);
        Assert.False(narrator.IsCurrentlyPlaying());
        Assert.Equal(string.Empty, Subtitle());

        narrator.SetShowSubtitles(false);
        narrator.Append(Scenes.MakeNarration("hidden", 1, 0.5f, "C1"));
        Host.Frame();
        Assert.True(narrator.IsCurrentlyPlaying());
        Assert.Equal(string.Empty, Subtitle());
    }

    [Fact]
    public void NarrationRulesInterruptClearPauseMuteRepeatsAndFollowTheGamePause()
    {
        Host.RegisterScene("level1", () => Progression(0, "level1"));
        Host.LoadScene("level1");
        NarrationManager narrator = NarrationManager.Instance;
        AudioSource source = narrator.GetComponent<AudioSource>();
        Narration interruptible = Scenes.MakeNarration("long", 1, 10, "L1");
        interruptible.m_InterruptOrAppend = true;
        narrator.Append(interruptible);
        Host.Frame();
        narrator.Append(Scenes.MakeNarration("urgent", 1, 1, "U1"));
        Host.Frames(25);
        Assert.Equal(0.5f, source.volume, 1);
        Host.Frames(30);
        Assert.Equal("U1", Subtitle());
        Host.Frames(60);
        Assert.False(narrator.IsCurrentlyPlaying());

        Narration clearing = Scenes.MakeNarration("clear", 0, 0.2f, "X1");
        clearing.m_ClearRemainingInQueue = true;
        clearing.m_PauseBefore = true;
        clearing.m_PauseBeforeDuration = 0.5f;
        clearing.m_PauseAfter = true;
        clearing.m_PauseAfterDuration = 0.5f;
        narrator.Append(Scenes.MakeNarration("dropped", 5, 1, "D1"));
        narrator.Append(clearing);
        Assert.Single(narrator.m_NarrationQueue);
        Host.Frames(20);
        Assert.Equal(string.Empty, Subtitle());
        Assert.True(narrator.IsCurrentlyPlaying());
        Host.Frames(10);
        Assert.Equal("X1", Subtitle());
        narrator.Append(Scenes.MakeNarration("after", 1, 1, "Y1"));
        Host.Frames(20);
        Assert.NotEqual("Y1", Subtitle());
        Host.Frames(30);
        Assert.Equal("Y1", Subtitle());
        Host.Frames(60);

        Narration again = Scenes.MakeNarration("again", 1, 0.2f, "R1");
        for (int i = 0; i < 3; ++i)
        {
            narrator.Append(again);
            Host.Frame();
            Assert.Equal(i < 2 ? 1f : 0f, source.volume);
            Host.Frames(15);
        }

        narrator.Append(Scenes.MakeNarration("paused", 1, 1, "P1"));
        Host.Frames(10);
        Input.Press("Pause");
        Host.Frames(2);
        Assert.False(source.isPlaying);
        Host.Frames(100);
        Input.Press("Pause");
        Host.Frames(2);
        Assert.True(source.isPlaying);
        Assert.Equal("P1", Subtitle());
    }

    [Fact]
    public void SubtitleManagerShowsASetLineByLineAndTheContainerFadesOlderSounds()
    {
        SubtitleSet set = new SubtitleSet();
        set.m_Subs = new SubtitleSet.Subtitle[]
        {
            new SubtitleSet.Subtitle { Text = "One", TimeOnScreen = 0.5f },
            new SubtitleSet.Subtitle { Text = "Two", TimeOnScreen = 0.5f }
        };
        SubtitleManager.Instance.Play(set);
        Assert.Equal("One", SubtitleManager.Instance.guiText.text);
        Host.Frames(26);
        Assert.Equal("Two", SubtitleManager.Instance.guiText.text);
        Host.Frames(26);
        Assert.Equal(string.Empty, SubtitleManager.Instance.guiText.text);

        AudioSource older = null, newer = null;
        Host.Build(() =>
        {
            older = new GameObject("Older").AddComponent<AudioSource>();
            newer = new GameObject("Newer").AddComponent<AudioSource>();
        });
        older.clip = Scenes.Clip("older", 10);
        newer.clip = Scenes.Clip("newer", 10);
        older.Play();
        newer.Play();
        NarrationContainer.Instance.addSound(older);
        NarrationContainer.Instance.addSound(newer);
        Host.Frames(10);
        Assert.Equal(0.7f, older.volume, 3);
        Assert.Equal(1, newer.volume);
        NarrationContainer.Instance.startCommentary();
        Assert.Equal(0.2f, newer.volume, 3);
        NarrationContainer.Instance.endCommentary();
        Assert.Equal(1, newer.volume, 3);
    }
}
