/*
 * Drives the example's scenes through the host frame by frame and checks what trigger effects do
 * once a zone fires: objects shown, copied or removed, rain killed, shapes, texts and the camera
 * faded or zoomed, and the win, loss, arena and epilogue outcomes. Each test sets up a scene,
 * moves the player or destroys an object, runs a counted number of frames and asserts on object
 * state, time scale and the loaded level. The frame counts are the timing, so changing a count or
 * an effect's duration moves which phase an assertion sees.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The effects a Trigger runs: objects, looks and outcomes, in the example's scenes.
/// </summary>
public class EffectTests : EngineTest
{
    [Fact]
    public void ObjectEffectsShowCopyAndHideTheirObjectsAndKillTheRainThatReachesThem()
    {
        // LoadScene without a frame, so the components added below are in place before the scene's
        // first frame runs.
        Host.LoadScene("level1");
        GameObject east = Find("EastZone");
        // Hidden sits under a Spawn object inside EastZone, and the SpawnEffect goes on that
        // parent, not on Hidden itself.
        GameObject hidden = Scenes.Obj("Hidden", Vector3.zero, Scenes.Obj("Spawn", Vector3.zero, east.transform).transform);
        hidden.transform.parent.gameObject.AddComponent<SpawnEffect>();
        GameObject copied = Scenes.Obj("Copied", Vector3.zero, Scenes.Obj("Duplicate", Vector3.zero, east.transform).transform);
        copied.transform.parent.gameObject.AddComponent<DuplicateEffect>();
        // The null entry checks that the effect passes over a missing target and still removes
        // Block.
        east.AddComponent<DisableGameObjectEffect>().targets = new[] { null, Find("Block") };
        // A second tall zone with its own Trigger, cause and effect, so the rain kill can be fired
        // apart from EastZone.
        GameObject dam = Scenes.Zone("Dam", new Vector3(0, 0, -30), new Vector3(4, 100, 4));
        dam.AddComponent<Trigger>();
        dam.AddComponent<PlayerPassedLocationCause>();
        dam.AddComponent<KillCollidedRainEffect>();
        Host.Frame();
        Assert.False(hidden.active || copied.active);

        // (10, 0, -2) is the point the tests use to put the player inside EastZone.
        Find("Player").transform.position = new Vector3(10, 0, -2);
        Host.Frame();
        Assert.True(hidden.active && copied.active);
        // The clone has no parent, so the copy is made at the root and not under Duplicate.
        Assert.Null(Find("Copied(Clone)").transform.parent);
        Assert.Null(Find("Block"));

        // This drop is made before the dam fires, so it must fall from z -20 past the dam at -30
        // and still exist.
        GameObject before = Drop();
        Host.Frames(30);
        Assert.True(before.transform.position.z < -40);
        // Entering the dam fires its effect, and a drop released after that must be destroyed on
        // reaching it.
        Find("Player").transform.position = new Vector3(0, 0, -30);
        Host.Frame();
        GameObject after = Drop();
        Host.Frames(30);
        // Unity's == reports a destroyed object as null, which is how the second drop's removal is
        // seen.
        Assert.True(before != null && after == null);
    }

    /// <summary>
    /// Both drops start at the same point, 10 units on the positive-z side of the dam, so they
    /// differ only in whether the dam has fired.
    /// </summary>
    static GameObject Drop()
    {
        GameObject drop = (GameObject)Object.Instantiate(Scenes.s_RaindropPrefab, new Vector3(0, 0, -20), Quaternion.Euler(90, 0, 0));
        drop.GetComponent<RainTimer>().duration = 10;
        return drop;
    }

    [Fact]
    public void LookEffectsFadeShapesAndTextsDropFillsAndZoomTheCamera()
    {
        // As above, the effects are attached before the first frame runs.
        Host.LoadScene("level1");
        GameObject east = Find("EastZone");
        RageSpline shape = Find("Block").GetComponent<RageSpline>();
        east.AddComponent<FadeEffect>().targets = new[] { shape.gameObject, null };
        east.AddComponent<MakeInnerTransparentEffect>().targets = new[] { shape.gameObject };
        // A loose GUIText, faded from alpha 1 over a time of 1 by its own effect.
        GUIText text = Scenes.Obj("Text", Vector3.zero).AddComponent<GUIText>();
        FadeAlphaEffect fadeText = east.AddComponent<FadeAlphaEffect>();
        fadeText.text = text;
        fadeText.startAlpha = 1;
        fadeText.time = 1;
        Host.Frame();
        Find("Player").transform.position = new Vector3(10, 0, -2);
        Host.Frames(25);
        // The fill type drops to None while the fill and outline colours keep fading, so the 0.5
        // alphas with one-decimal tolerance mark the midpoint of the fades.
        Assert.Equal(RageSpline.Fill.None, shape.GetFill());
        Assert.Equal(0.5f, shape.GetFillColor1().a, 1);
        Assert.Equal(0.5f, shape.GetOutlineColor1().a, 1);
        Assert.Equal(0.5f, text.material.color.a, 1);
        // The camera is mid-zoom here, strictly inside the range, and it ends at 20 after 200 more
        // frames.
        Assert.InRange(Camera.main.orthographicSize, 15.1f, 19.9f);
        Host.Frames(200);
        // The fill alpha may pass below zero, so only <= 0 is required.
        Assert.True(shape.GetFillColor1().a <= 0);
        Assert.Equal(0, text.material.color.a);
        Assert.Equal(20, Camera.main.orthographicSize, 0);
    }

    [Fact]
    public void WinFreezesFadesAndMovesOnOnceTheNarrationEnds()
    {
        Load("level1");
        // Removing Enemy is what starts the win here; time stops within two frames.
        Object.Destroy(Find("Enemy"));
        Host.Frames(2);
        Assert.Equal(0, Time.timeScale);
        Material fade = Find("Fade").renderer.material;
        Host.Frames(40);
        // The fade is full after 40 frames, but the level only changes later, by frame 140, when
        // time scale is back to 1.
        Assert.Equal(1, fade.color.a);
        Assert.Equal("level1", Application.loadedLevelName);
        Host.Frames(100);
        Assert.Equal("level2", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);

        Load("level1");
        // The second run has no Fade object and must still reach level2 in the same 140 frames.
        Object.Destroy(Find("Fade"));
        Object.Destroy(Find("Enemy"));
        Host.Frames(140);
        Assert.Equal("level2", Application.loadedLevelName);
    }

    [Fact]
    public void LossSlowsTimeFadesAndReloadsTheLevel()
    {
        Load("level1");
        Object.Destroy(Find("Player"));
        Host.Frames(50);
        // Loss slows time first, inside the range at frame 50, then reaches 0 by frame 110 with
        // the fade partway and reloads by frame 140.
        Assert.InRange(Time.timeScale, 0.01f, 0.6f);
        Material fade = Find("Fade").renderer.material;
        Host.Frames(60);
        Assert.Equal(0, Time.timeScale);
        Assert.InRange(fade.color.a, 0.01f, 0.99f);
        Host.Frames(30);
        Assert.NotNull(Find("Player"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void InTheArenaAnEnemyKillsThePlayerAndTheGameOverBoxShowsTheScoreAndOffersAReplay()
    {
        // A stored high score of 5 means the run must beat it for "New High Score!" to be drawn.
        PlayerPrefs.SetInt("HighScore", 5);
        Load("arena");
        Host.Frames(60);
        Assert.Equal("Score: 1", Find("Score").guiText.text);
        Input.SetMouse(512, 684);
        Input.Hold("LeftClick");
        // Holds the click at a fixed screen point until "Game Over" is drawn, with 3000 frames as
        // the bound.
        for (int i = 0; i < 3000 && !GUI.Drawn.Exists(e => e.Text == "Game Over"); ++i)
            Host.Frame();
        Input.Release("LeftClick");
        Assert.Null(Find("Player"));
        int score = Score.Instance.GetScore();
        Assert.True(score > 5);
        Assert.Contains(GUI.Drawn, e => e.Text == "Your Score: " + score);
        Assert.Contains(GUI.Drawn, e => e.Text == "New High Score!");
        Assert.Contains(GUI.Drawn, e => e.Text == "High Score: " + score);
        Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
        Host.Frames(100);
        Program.ClickLabel("Replay");
        Host.Frame();
        Assert.Equal("arena", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        // Replay reloads the arena with the score reset and time running.
        Assert.Equal("Score: 0", Find("Score").guiText.text);
        Assert.NotNull(Find("Player"));
    }

    [Fact]
    public void TheEpilogueStopsThePlayerAndMovesOnAndTheIntroLoadsTheFirstLevelOnceItsNarrationEnds()
    {
        Load("level2");
        PlayerMovementScript player = Find("Player").GetComponent<PlayerMovementScript>();
        // z 12 in level2 reaches the epilogue, which disables movement on the first frame and
        // loads credits on the next.
        player.transform.position = new Vector3(0, 0, 12);
        Host.Frame();
        Assert.False(player.enabled);
        Host.Frame();
        Assert.Equal("credits", Application.loadedLevelName);

        Load("level2");
        Object.Destroy(Find("Fade"));
        Host.Frame();
        Find("Player").transform.position = new Vector3(0, 0, 12);
        Host.Frames(2);
        Assert.Equal("credits", Application.loadedLevelName);

        // The intro stays for at least 100 frames and has loaded level1 by frame 200.
        Load("intro");
        Host.Frames(100);
        Assert.Equal("intro", Application.loadedLevelName);
        Host.Frames(100);
        Assert.Equal("level1", Application.loadedLevelName);
    }
}
