/*
 * Checks menus and scene flow: the main menu's buttons and the LevelStart event it reports, level
 * select layout, options, pausing, saved progress and the credits leading to the video and back.
 * Tests click drawn entries by label with Program.ClickLabel, read GUI.Drawn for what was drawn,
 * and follow scene changes through Application.loadedLevelName. Some set state straight on
 * singletons such as LevelProgression, CheckPointSingleton and HardMode, then check how the menus
 * act on it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Menus and flow, from the example's scenes.
/// </summary>
public class MenuTests : EngineTest
{
    [Fact]
    public void MainMenuDrawsItsButtonsReportsItsStartOpensItsAddressesAndPlaysTheIntro()
    {
        // The request count is taken first, so Since only sees requests made after it; FramesUntil
        // keeps running frames while the reply arrives.
        int before = Server.Requests.Count;
        Load("MainMenu");
        // The buttons are matched in order, so adding or reordering a menu button breaks this
        // list.
        Assert.Equal(new[] { "Play", "Level Select", "Making of", "Options", "Credits", "Quit", "Our next game is on Greenlight!" },
            GUI.Drawn.FindAll(e => e.Kind == "Button").ConvertAll(e => e.Text));
        FramesUntil(() => Since(before, "resonance/event/submit/").Exists(r => r.Fields["event_name"] == "LevelStart" && r.Fields["level_name"] == "mainmenu"));

        Program.ClickLabel("Making of");
        Program.ClickLabel("Our next game is on Greenlight!");
        Host.Frame();
        // One address comes from "Making of" and the second from the bottom button, which is no
        // longer drawn afterwards.
        Assert.Equal(2, Host.OpenedUrls.Count);
        Assert.Equal("http://greenlight.nextgame.example", Host.OpenedUrls[1]);
        Assert.DoesNotContain(GUI.Drawn, e => e.Text == "Our next game is on Greenlight!");

        // A checkpoint is set first so the test can show that Play clears it before loading the
        // intro.
        CheckPointSingleton.Instance.SetCurrCheckPoint(new CheckPointSingleton.CheckPointData());
        Program.ClickLabel("Play");
        Assert.Equal("intro", Application.loadedLevelName);
        Assert.Null(CheckPointSingleton.Instance.GetCurrCheckPoint());
    }

    [Fact]
    public void LevelSelectShowsTheUnlockedLevelsFiveToTheLeftAndLoadsTheOneClicked()
    {
        Load("MainMenu");
        Program.ClickLabel("Level Select");
        Host.Frame();
        // With no saved progress only the Main Menu button is drawn.
        Assert.Equal(new[] { "Main Menu" }, GUI.Drawn.FindAll(e => e.Kind == "Button").ConvertAll(e => e.Text));

        // Progress 7 over eight names gives seven level buttons: five in a column at x 352, then
        // two at x 552, a step of 200 pixels.
        PlayerPrefs.SetInt("LevelProgress", 7);
        LevelProgression.Instance.levels = new[] { "level1", "level2", "c", "d", "e", "f", "arena", "h" };
        Host.Frame();
        System.Collections.Generic.List<GUIEntry> buttons = GUI.Drawn.FindAll(e => e.Kind == "Button" && e.Text != "Main Menu");
        Assert.Equal(7, buttons.Count);
        Assert.All(buttons.GetRange(0, 5), e => Assert.Equal(352, e.Rect.x));
        Assert.All(buttons.GetRange(5, 2), e => Assert.Equal(552, e.Rect.x));
        Program.ClickLabel("arena");
        Assert.Equal("arena", Application.loadedLevelName);
    }

    [Fact]
    public void OptionsSetTheVolumeSubtitlesAndHardMode()
    {
        Load("MainMenu");
        Program.ClickLabel("Options");
        Host.Frame();
        GUIEntry slider = GUI.Drawn.Find(e => e.Kind == "HorizontalSlider");
        // Clicking three quarters along the slider's width sets the listener volume to 0.75.
        Input.Click(slider.Rect.x + slider.Rect.width * 0.75f, slider.Rect.y + 5);
        Host.Frame();
        Assert.Equal(0.75f, AudioListener.volume, 3);

        // Subtitles start on, so one click turns them off; each click on Hard Mode flips it.
        Program.ClickLabel("Show Subtitles");
        Assert.False(NarrationManager.Instance.GetShowSubtitles());
        Program.ClickLabel("Hard Mode");
        Assert.True(HardMode.Instance.IsEnabled());
        Program.ClickLabel("Hard Mode");
        Assert.False(HardMode.Instance.IsEnabled());

        Program.ClickLabel("Main Menu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void PauseFreezesTimeInALevelButNotInTheMenuAndRestartClearsTheCheckpoint()
    {
        Load("MainMenu");
        Host.Frames(10);
        Input.Press("Pause");
        Host.Frame();
        // In MainMenu the pause key leaves time running.
        Assert.Equal(1, Time.timeScale);

        Load("level1");
        // z -10 reaches a checkpoint, which must exist before the pause.
        Find("Player").transform.position = new Vector3(0, 0, -10);
        Host.Frames(10);
        Assert.NotNull(CheckPointSingleton.Instance.GetCurrCheckPoint());
        Input.Press("Pause");
        Host.Frame();
        Assert.Equal(0, Time.timeScale);
        Host.Frames(10);
        Program.ClickLabel("Continue");
        Assert.Equal(1, Time.timeScale);

        Host.Frames(10);
        Input.Press("Pause");
        Host.Frame();
        // Restarting clears the checkpoint, so the player comes back at the origin and not at the
        // checkpoint.
        Program.ClickLabel("Restart Level");
        Host.Frame();
        Assert.Null(CheckPointSingleton.Instance.GetCurrCheckPoint());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("level1", Application.loadedLevelName);
        Assert.Equal(Vector3.zero, Find("Player").transform.position);
    }

    [Fact]
    public void ProgressionSavesTheFurthestLevelCarriesTheHardModeShapeAndEndsInTheCredits()
    {
        Load("level1");
        HardMode.Instance.SetEnabled(true);
        BreakableShape shape = Find("Player").GetComponent<BreakableShape>();
        // A square hull with hard mode on; after loadNext, level2's player has four spline points,
        // so the shape is carried over.
        shape.irregularPoints = new System.Collections.Generic.List<Vector2> { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(-1, -1), new Vector2(1, -1) };
        shape.createMesh();
        LevelProgression.Instance.loadNext();
        Host.Frames(2);
        Assert.Equal("level2", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelProgress"));
        Assert.Equal(4, Find("Player").GetComponent<RageSpline>().GetPointCount());

        // Moving on from level2 loads credits but leaves the saved progress at 2.
        LevelProgression.Instance.loadNext();
        Host.Frame();
        Assert.Equal("credits", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelProgress"));
    }

    [Fact]
    public void CreditsGoToTheMovieWhoseAddressesOpenAndWhichGoesToTheMenuWhenItEndsOrOnTwoKeys()
    {
        Load("MainMenu");
        Program.ClickLabel("Credits");
        GameObject credits = Find("Credits");
        // The credits scroll for at least 245 frames, with Credits above y 1.5, and the video is
        // loaded by frame 255.
        Host.Frames(245);
        Assert.Equal("credits", Application.loadedLevelName);
        Assert.True(credits.transform.position.y > 1.5f);
        Host.Frames(10);
        Assert.Equal("video", Application.loadedLevelName);

        Host.Frames(2);
        GameObject movie = Find("Movie");
        Assert.True(movie.GetComponent<AudioSource>().isPlaying);
        // The movie is scaled to a 4:3 width.
        Assert.Equal(new Vector3(4f / 3, 1, 0.75f), movie.transform.localScale);
        Program.ClickLabel("Our next game - nextgame.example");
        Assert.Equal("video", Application.loadedLevelName);
        Vector3 call = Camera.main.WorldToScreenPoint(Find("CallToAction").transform.position);
        // The world point's y counts up from the bottom, while Click takes GUI coordinates from
        // the top, hence Screen.height minus y.
        Input.Click(call.x, Screen.height - call.y);
        Host.Frame();
        // Both addresses open in this order, and the call-to-action click also returns to
        // MainMenu.
        Assert.Equal(new[] { "http://www.nextgame.example", "http://www.nextgame.example/buy" }, Host.OpenedUrls);
        Assert.Equal("MainMenu", Application.loadedLevelName);

        LevelProgression.Instance.loadParticularsVideo();
        // Left alone, the video plays past frame 150 and goes to MainMenu by frame 153.
        Host.Frames(150);
        Assert.Equal("video", Application.loadedLevelName);
        Host.Frames(3);
        Assert.Equal("MainMenu", Application.loadedLevelName);

        Load("level2");
        Program.ClickLabel("Another Level!");
        Assert.Equal("arena", Application.loadedLevelName);
        Load("level2");
        Program.ClickLabel("Menu!");
        Assert.Equal("MenuScene", Application.loadedLevelName);
    }
}
