/*
 * Exercises narration through NarrationManager: the level's triggers, queue order, interrupts,
 * clearing, pauses before and after, repeat muting, hiding subtitles and pausing with the game. It
 * also checks SubtitleManager stepping through a set line by line and NarrationContainer lowering
 * older sounds. Narrations are built with Scenes.MakeNarration, and each step reads the subtitle
 * from the manager's GUIText after a counted number of frames.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Narration and subtitles.
/// </summary>
public class NarrationTests : EngineTest
{
    static string Subtitle()
    {
        return NarrationManager.Instance.guiText.text;
    }

    [Fact]
    public void TheLevelsNarrationTriggersPlayTheirLinesInTurnWithOutlinedSubtitlesThatFollowTheSwitchAndThePause()
    {
        Load("level1");
        Host.Frame();
        Assert.Equal("Find the others.", Subtitle());
        // Four offsetText copies carry the same line, drawn as the outline around the subtitle.
        Assert.Equal(4, Host.Objects().FindAll(go => go.name == "offsetText" && go.guiText.text == "Find the others.").Count);
        Find("Player").transform.position = new Vector3(10, 0, -2);
        Host.Frames(50);
        // The second line waits for the first: still the first after 50 frames, the next by frame
        // 110.
        Assert.Equal("Find the others.", Subtitle());
        Host.Frames(60);
        Assert.Equal("Someone is near.", Subtitle());

        // Pausing the game stops the narration's source, and a second press resumes it.
        Input.Press("Pause");
        Host.Frames(2);
        AudioSource source = NarrationManager.Instance.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        Host.Frames(100);
        Input.Press("Pause");
        Host.Frames(2);
        Assert.True(source.isPlaying);
        NarrationManager.Instance.SetShowSubtitles(false);
        Host.Frame();
        Assert.Equal(string.Empty, Subtitle());

        NarrationManager.Instance.Append(Scenes.MakeNarration("queued", 3, 1, "Q1"));
        Assert.Single(NarrationManager.Instance.m_NarrationQueue);
        // Loading a level empties the queue.
        LevelProgression.Instance.load();
        Host.Frame();
        Assert.Empty(NarrationManager.Instance.m_NarrationQueue);
    }

    [Fact]
    public void NarrationsQueueByPriorityAndInterruptClearPauseAndMuteRepeatsByTheirRules()
    {
        Load("level2");
        NarrationManager narrator = NarrationManager.Instance;
        AudioSource source = narrator.GetComponent<AudioSource>();
        Narration interruptible = Scenes.MakeNarration("long", 1, 10, "L1");
        // This narration can be interrupted, so appending others while it plays fades its volume,
        // 0.5 after 25 frames.
        interruptible.m_InterruptOrAppend = true;
        narrator.Append(interruptible);
        Host.Frame();
        narrator.Append(Scenes.MakeNarration("later", 2, 0.5f, "A1"));
        narrator.Append(Scenes.MakeNarration("urgent", 1, 1, "U1"));
        Host.Frames(25);
        Assert.Equal(0.5f, source.volume, 1);
        Host.Frames(30);
        // U1 plays before A1, though it was appended after it.
        Assert.Equal("U1", Subtitle());
        Host.Frames(52);
        Assert.Equal("A1", Subtitle());
        Host.Frames(30);
        Assert.False(narrator.IsCurrentlyPlaying());

        Narration clearing = Scenes.MakeNarration("clear", 0, 0.2f, "X1");
        clearing.m_ClearRemainingInQueue = true;
        clearing.m_PauseBefore = true;
        clearing.m_PauseBeforeDuration = 0.5f;
        clearing.m_PauseAfter = true;
        clearing.m_PauseAfterDuration = 0.5f;
        narrator.Append(Scenes.MakeNarration("dropped", 5, 1, "D1"));
        // Appending the clearing narration drops D1, leaving it alone in the queue.
        narrator.Append(clearing);
        Assert.Single(narrator.m_NarrationQueue);
        Host.Frames(20);
        // During the 0.5 pause before, no text is shown, yet the manager counts as playing.
        Assert.Equal(string.Empty, Subtitle());
        Assert.True(narrator.IsCurrentlyPlaying());
        Host.Frames(10);
        Assert.Equal("X1", Subtitle());
        narrator.Append(Scenes.MakeNarration("after", 1, 1, "Y1"));
        Host.Frames(20);
        // Y1 waits out X1's pause after, so it is not yet shown 20 frames on.
        Assert.NotEqual("Y1", Subtitle());
        Host.Frames(30);
        Assert.Equal("Y1", Subtitle());
        Host.Frames(60);

        Narration again = Scenes.MakeNarration("again", 1, 0.2f, "R1");
        for (int i = 0; i < 3; ++i)
        {
            narrator.Append(again);
            Host.Frame();
            // The same narration appended three times plays at volume 1 twice and is muted the
            // third time.
            Assert.Equal(i < 2 ? 1f : 0f, source.volume);
            Host.Frames(15);
        }

        Narration paused = Scenes.MakeNarration("paused", 1, 0.2f, "P1");
        paused.m_PauseBefore = true;
        paused.m_PauseBeforeDuration = 0.1f;
        for (int i = 0; i < 2; ++i)
        {
            // With a pause before, the repeat keeps volume 1 both times.
            narrator.Append(paused);
            Host.Frames(10);
            Assert.Equal(1f, source.volume);
            Host.Frames(15);
        }

        // With no subtitles at all, the narration still finishes and the manager is idle within 20
        // frames.
        Narration unwritten = Scenes.MakeNarration("unwritten", 1, 0.2f);
        unwritten.m_Subtitles = null;
        narrator.Append(unwritten);
        Host.Frames(20);
        Assert.False(narrator.IsCurrentlyPlaying());
    }

    [Fact]
    public void SubtitleManagerShowsASetLineByLineAndTheContainerFadesOlderSounds()
    {
        Load("level2");
        SubtitleSet set = new SubtitleSet();
        set.m_Subs = new SubtitleSet.Subtitle[]
        {
            new SubtitleSet.Subtitle { Text = "One", TimeOnScreen = 0.5f },
            new SubtitleSet.Subtitle { Text = "Two", TimeOnScreen = 0.5f }
        };
        SubtitleManager.Instance.Play(set);
        Assert.Equal("One", SubtitleManager.Instance.guiText.text);
        // Each line stays 0.5 on screen, so the text switches within 26 frames and is empty within
        // 52.
        Host.Frames(26);
        Assert.Equal("Two", SubtitleManager.Instance.guiText.text);
        Host.Frames(26);
        Assert.Equal(string.Empty, SubtitleManager.Instance.guiText.text);

        AudioSource older = Scenes.Obj("Older", Vector3.zero).AddComponent<AudioSource>();
        AudioSource newer = Scenes.Obj("Newer", Vector3.zero).AddComponent<AudioSource>();
        older.clip = Scenes.Clip("older", 10);
        newer.clip = Scenes.Clip("newer", 10);
        older.Play();
        newer.Play();
        NarrationContainer.Instance.addSound(older);
        NarrationContainer.Instance.addSound(newer);
        Host.Frames(10);
        // Adding a newer sound lowers the older one to 0.7 and leaves the newer at 1; commentary
        // lowers the newest to 0.2 until it ends.
        Assert.Equal(0.7f, older.volume, 3);
        Assert.Equal(1, newer.volume);
        NarrationContainer.Instance.startCommentary();
        Assert.Equal(0.2f, newer.volume, 3);
        NarrationContainer.Instance.endCommentary();
        Assert.Equal(1, newer.volume, 3);
    }
}
