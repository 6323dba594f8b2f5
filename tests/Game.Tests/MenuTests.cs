using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    [Fact]
    public void MainMenuPlaysTheIntroOpensItsAddressesAndHidesTheBanner()
    {
        RegisterScenes("intro");
        LevelProgression progression = null;
        Host.Build(() =>
        {
            GameObject session = new GameObject("Session");
            session.tag = "Session";
            session.AddComponent<TestSessionScript>().testUrl = ServerUrl;
            new GameObject("Menu").AddComponent<MenuScreen>().greenlightTexture = new Texture2D(256, 64);
            progression = Progression(1, "level1", "level2");
        });
        CheckPointSingleton.Instance.SetCurrCheckPoint(new CheckPointSingleton.CheckPointData());
        Host.Frame();
        Assert.Equal(new[] { "Play", "Level Select", "Making of", "Options", "Credits", "Quit", "Our next game is on Greenlight!" },
            GUI.Drawn.FindAll(e => e.Kind == "Button").ConvertAll(e => e.Text));
        int before = Server.Requests.Count;
        FramesUntil(() => Server.Requests.FindLastIndex(r => r.Path == "resonance/event/submit/" && r.Fields["level_name"] == "mainmenu") >= before);

        Click("Making of");
        Click("Our next game is on Greenlight!");
        Host.Frame();
        Assert.Equal(2, Host.OpenedUrls.Count);
        Assert.Equal("http://greenlight.nextgame.example", Host.OpenedUrls[1]);
        Assert.DoesNotContain(GUI.Drawn, e => e.Text == "Our next game is on Greenlight!");

        Click("Play");
        Assert.Equal("intro", Application.loadedLevelName);
        Assert.Equal(0, progression.currentLevel);
        Assert.Null(CheckPointSingleton.Instance.GetCurrCheckPoint());
    }

    [Fact]
    public void LevelSelectShowsTheUnlockedLevelsInTwoColumnsAndLoadsTheOneClicked()
    {
        RegisterScenes("MainMenu", "f");
        PlayerPrefs.SetInt("LevelProgress", 7);
        Host.Build(() =>
        {
            Progression(0, "a", "b", "c", "d", "e", "f", "g", "h");
            new GameObject("LevelSelect").AddComponent<LevelSelectScreen>();
        });
        Host.Frame();
        List<GUIEntry> buttons = GUI.Drawn.FindAll(e => e.Kind == "Button" && e.Text.Length == 1);
        Assert.Equal("abcdefg", string.Concat(buttons.ConvertAll(e => e.Text)));
        Assert.All(buttons.GetRange(0, 5), e => Assert.Equal(352, e.Rect.x));
        Assert.All(buttons.GetRange(5, 2), e => Assert.Equal(552, e.Rect.x));

        Click("f");
        Assert.Equal("f", Application.loadedLevelName);
    }

    [Fact]
    public void OptionsSetTheVolumeSubtitlesAndHardMode()
    {
        RegisterScenes("MainMenu");
        Host.Build(() => new GameObject("Options").AddComponent<OptionsMenu>());
        Host.Frame();
        GUIEntry slider = GUI.Drawn.Find(e => e.Kind == "HorizontalSlider");
        Input.Click(slider.Rect.x + slider.Rect.width * 0.75f, slider.Rect.y + 5);
        Host.Frame();
        Assert.Equal(0.75f, AudioListener.volume, 3);

        Click("Show Subtitles");
        Assert.False(NarrationManager.Instance.GetShowSubtitles());
        Click("Hard Mode");
        Assert.True(HardMode.Instance.IsEnabled());
        Click("Hard Mode");
        Assert.False(HardMode.Instance.IsEnabled());

        Click("Main Menu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void PauseFreezesTimeInALevelButNotInTheMenuAndRestartClearsTheCheckpoint()
    {
        Host.RegisterScene("MainMenu", () => Progression(0, "level1"));
        Host.RegisterScene("level1", () => Progression(0, "level1"));
        NarrationManager.Instance.ClearQueue();
        Host.LoadScene("MainMenu");
        Host.Frames(10);
        Input.Press("Pause");
        Host.Frame();
        Assert.Equal(1, Time.timeScale);

        Host.LoadScene("level1");
        Host.Frames(10);
        Input.Press("Pause");
        Host.Frame();
        Assert.Equal(0, Time.timeScale);
        Host.Frames(10);
        Click("Continue");
        Assert.Equal(1, Time.timeScale);

        Host.Frames(10);
        Input.Press("Pause");
        Host.Frame();
        CheckPointSingleton.Instance.SetCurrCheckPoint(new CheckPointSingleton.CheckPointData());
        Click("Restart Level");
        Assert.Null(CheckPointSingleton.Instance.GetCurrCheckPoint());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("level1", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelProgress"));
    }

    [Fact]
    public void ProgressionSavesTheFurthestLevelCarriesTheHardModeShapeAndEndsInTheCredits()
    {
        RegisterScenes("credits");
        List<Vector2> triangle = new List<Vector2> { new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, -1) };
        LevelProgression progression = null;
        Host.RegisterScene("level1", () => progression = Progression(0, "level1", "level2", "level3"));
        Host.RegisterScene("level3", () => progression = Progression(2, "level1", "level2", "level3"));
        Host.RegisterScene("level2", () =>
        {
            progression = Progression(1, "level1", "level2", "level3");
            GameObject player = new GameObject("Player");
            player.tag = "Player";
            BreakableShape shape = player.AddComponent<BreakableShape>();
            shape.generateOnStart = true;
            shape.irregularPoints = new List<Vector2>(triangle);
        });
        Host.LoadScene("level1");
        Host.Frame();
        progression.load();
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("LevelProgress"));

        HardMode.Instance.SetEnabled(true);
        progression.loadNext();
        Host.Frame();
        Assert.Equal("level2", Application.loadedLevelName);
        progression.loadNext();
        Host.Frames(2);
        Assert.Equal("level3", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelProgress"));
        Assert.Equal(3, HardMode.Instance.GetPoints().Count);

        progression.loadNext();
        Host.Frame();
        Assert.Equal("credits", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelProgress"));
    }

    [Fact]
    public void CreditsGoToTheMovieWhichGoesToTheMenuWhenItEndsOrOnTwoKeys()
    {
        RegisterScenes("MainMenu");
        MovieTexture movie = null;
        AudioSource sound = null;
        GameObject quad = null;
        Host.RegisterScene("video", () =>
        {
            MainCamera(Vector3.zero, Quaternion.identity).orthographicSize = 10;
            quad = new GameObject("Movie");
            new GameObject("MovieUI").AddComponent<MovieUI>();
            movie = new MovieTexture(640, 320, 3);
            quad.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = movie };
            sound = quad.AddComponent<AudioSource>();
            sound.clip = AudioClip.Create("movie", 3 * 44100, 1, 44100, false);
            quad.AddComponent<PlayMovie>().audioSource = sound;
        });
        Credits credits = null;
        Host.Build(() => credits = new GameObject("Credits").AddComponent<Credits>());
        Host.Frames(245);
        Assert.Equal(string.Empty, Application.loadedLevelName);
        Assert.True(credits.transform.position.y > 1.5f);
        Host.Frames(10);
        Assert.Equal("video", Application.loadedLevelName);

        Host.Frames(2);
        Assert.True(movie.isPlaying && sound.isPlaying);
        Assert.Equal(new Vector3(8f / 3, 1, 4f / 3), quad.transform.localScale);
        Click("Our next game - nextgame.example");
        Assert.Equal("http://www.nextgame.example", Host.OpenedUrls[0]);
        Assert.Equal("video", Application.loadedLevelName);
        Input.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);

        Application.LoadLevel("video");
        Host.Frames(150);
        Assert.Equal("video", Application.loadedLevelName);
        Host.Frames(3);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
