using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// The effects a Trigger runs: objects (J15), looks (J16) and outcomes (J17).
/// </summary>
public class EffectTests : EngineTest
{
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    [Fact]
    public void ObjectEffectsLogMakeShowHideAndAlertTheirObjects()
    {
        GameObject prefab = Host.Prefab("Prefab");
        InstantiateEffect instantiate = null;
        SpawnEffect spawn = null;
        DuplicateEffect duplicate = null;
        DisableGameObjectEffect disable = null;
        DebugLogEffect log = null;
        KillCollidedRainEffect kill = null;
        GameObject hidden = null, copied = null, target = null, drop = null, player = null;
        Enemy enemy = null;
        AISeePlayerEffect sight = null;
        Host.Build(() =>
        {
            ShapeTests.Level();
            player = TriggerTests.PlayerBody(new Vector3(0, 0, -30));
            GameObject effects = Make("Effects", new Vector3(1, 2, 3));
            instantiate = effects.AddComponent<InstantiateEffect>();
            instantiate.prefab = prefab;
            log = effects.AddComponent<DebugLogEffect>();
            spawn = new GameObject("Spawn").AddComponent<SpawnEffect>();
            hidden = Child(spawn.gameObject, "Hidden");
            duplicate = new GameObject("Duplicate").AddComponent<DuplicateEffect>();
            copied = Child(duplicate.gameObject, "Copied");
            target = new GameObject("Target");
            disable = new GameObject("Disable").AddComponent<DisableGameObjectEffect>();
            disable.targets = new GameObject[] { null, target };
            GameObject zone = TriggerTests.Zone("Zone", new Vector3(20, 0, 0));
            kill = zone.AddComponent<KillCollidedRainEffect>();
            drop = TriggerTests.Body("Drop", new Vector3(20, 0, 10));
            drop.AddComponent<RainTimer>().duration = 100;
            enemy = ShapeTests.Shape("Enemy", new Vector3(-20, 0, 0), 4, 1, true).gameObject.AddComponent<Enemy>();
            sight = Child(enemy.gameObject, "Sight").AddComponent<AISeePlayerEffect>();
        });
        Host.Frame();
        Assert.False(hidden.active || copied.active);

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        log.happen();
        Console.SetOut(console);
        Assert.Contains("IT HAPPENED! IT WORKS! (DebugLogEffect triggered)", output.ToString());

        instantiate.happen();
        spawn.happen();
        duplicate.happen();
        disable.happen();
        kill.happen();
        sight.happen();
        GameObject copy = Host.Objects().Find(go => go.name == "Prefab(Clone)");
        Assert.Equal(new Vector3(1, 2, 3), copy.transform.position);
        Assert.True(hidden.active && copied.active);
        GameObject free = Host.Objects().Find(go => go.name == "Copied(Clone)");
        Assert.Null(free.transform.parent);
        Assert.False(target.active);
        Assert.Equal(player, ((Seek)enemy.GetSteeringBehaviour(typeof(Seek))).m_oTarget);

        drop.transform.position = new Vector3(20, 0, 0);
        Host.Frame();
        Assert.True(drop == null);
    }

    [Fact]
    public void LookEffectsFadeShapesAndTextsDropFillsAndZoomTheCamera()
    {
        RageSpline shape = null;
        FadeEffect fade = null;
        MakeInnerTransparentEffect hollow = null;
        FadeAlphaEffect fadeText = null;
        CameraZoomChangeEffect zoom = null;
        Camera cam = null;
        GUIText text = null;
        Host.Build(() =>
        {
            ShapeTests.Level();
            ShapeTests.Player(Vector3.zero).enabled = false;
            cam = Camera.main;
            cam.gameObject.AddComponent<CameraController>();
            shape = new GameObject("Shape").AddComponent<RageSpline>();
            shape.SetFillColor1(new Color(1, 0, 0, 0.5f));
            GameObject effects = new GameObject("Effects");
            fade = effects.AddComponent<FadeEffect>();
            fade.targets = new GameObject[] { shape.gameObject, null };
            hollow = effects.AddComponent<MakeInnerTransparentEffect>();
            hollow.targets = new GameObject[] { shape.gameObject };
            text = new GameObject("Text").AddComponent<GUIText>();
            fadeText = effects.AddComponent<FadeAlphaEffect>();
            fadeText.text = text;
            fadeText.startAlpha = 1;
            fadeText.endAlpha = 0;
            fadeText.time = 1;
            zoom = effects.AddComponent<CameraZoomChangeEffect>();
            zoom.targetZoomSize = 10;
            zoom.m_SmoothTime = 0.5f;
        });
        Host.Frame();
        fade.happen();
        hollow.happen();
        fadeText.happen();
        zoom.happen();
        Assert.Equal(RageSpline.Fill.None, shape.GetFill());
        Host.Frames(25);
        Assert.Equal(0.25f, shape.GetFillColor1().a, 2);
        Assert.Equal(0.5f, shape.GetOutlineColor1().a, 2);
        Assert.Equal(0.5f, text.material.color.a, 1);
        Assert.True(cam.orthographicSize > 5 && cam.orthographicSize < 10);
        Host.Frames(100);
        Assert.True(shape.GetFillColor1().a <= 0);
        Assert.Equal(0, text.material.color.a);
        Assert.True(Math.Abs(cam.orthographicSize - 10) < 0.1f);
    }

    static void Outcome(Type effect, GameObject player)
    {
        GameObject fade = new GameObject("Fade");
        fade.tag = "Fade";
        fade.AddComponent<Renderer>().sharedMaterial = new Material { color = new Color(0, 0, 0, 0) };
        GameObject trigger = new GameObject("Outcome");
        trigger.AddComponent<Trigger>();
        trigger.AddComponent<ObjectDeathCause>().obj = player;
        trigger.AddComponent(effect);
    }

    [Fact]
    public void WinFreezesFadesAndMovesOnOnceTheNarrationEnds()
    {
        RegisterScenes("level2");
        GameObject player = null;
        Host.RegisterScene("level1", () =>
        {
            Progression(0, "level1", "level2");
            player = new GameObject("Player");
            Outcome(typeof(WinEffect), player);
        });
        Host.LoadScene("level1");
        NarrationManager.Instance.Append(Scenes.MakeNarration("line", 1, 2, "Well done."));
        Host.Frame();
        Object.Destroy(player);
        Host.Frames(2);
        Assert.Equal(0, Time.timeScale);
        Material fade = GameObject.FindGameObjectWithTag("Fade").renderer.material;
        Host.Frames(40);
        Assert.Equal(1, fade.color.a);
        Assert.Equal("level1", Application.loadedLevelName);
        Host.Frames(60);
        Assert.Equal("level2", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LossSlowsTimeFadesAndReloadsOrInTheArenaShowsTheGameOverBox()
    {
        GameObject player = null;
        int loads = 0;
        Host.RegisterScene("level1", () =>
        {
            loads++;
            Progression(0, "level1");
            player = new GameObject("Player");
            Outcome(typeof(LossEffect), player);
        });
        Host.RegisterScene("arena", () =>
        {
            Progression(0, "level1");
            player = new GameObject("Player");
            Outcome(typeof(LossEffect), player);
        });
        Host.LoadScene("level1");
        Host.Frame();
        Object.Destroy(player);
        Host.Frames(50);
        Assert.True(Time.timeScale > 0 && Time.timeScale < 0.6f);
        Material fade = GameObject.FindGameObjectWithTag("Fade").renderer.material;
        Host.Frames(60);
        Assert.Equal(0, Time.timeScale);
        Assert.True(fade.color.a > 0 && fade.color.a < 1);
        Host.Frames(30);
        Assert.Equal(2, loads);

        PlayerPrefs.SetInt("HighScore", 5);
        Host.LoadScene("arena");
        Host.Frame();
        Score.Instance.IncreaseScore(7);
        Object.Destroy(player);
        Host.Frames(200);
        Assert.Equal("arena", Application.loadedLevelName);
        Assert.Contains(GUI.Drawn, e => e.Text == "Your Score: 7");
        Assert.Contains(GUI.Drawn, e => e.Text == "New High Score!");
        Assert.Equal(7, Score.Instance.GetHighScore());
        Click("Replay");
        Assert.Equal("arena", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EpilogueFadesStopsThePlayerAndMovesOnWhileLoadFirstLevelLoadsTheCurrentLevel()
    {
        RegisterScenes("level2");
        PlayerMovementScript player = null;
        EpilogueEffect epilogue = null;
        Host.RegisterScene("level1", () =>
        {
            Progression(0, "level1", "level2");
            player = TriggerTests.PlayerBody(Vector3.zero).GetComponent<PlayerMovementScript>();
            player.enabled = true;
            Outcome(typeof(EpilogueEffect), null);
            epilogue = GameObject.FindObjectsOfType(typeof(EpilogueEffect))[0] as EpilogueEffect;
        });
        Host.RegisterScene("intro", () =>
        {
            Progression(0, "level1", "level2");
            new GameObject("Next").AddComponent<LoadFirstLevel>();
        });
        Host.LoadScene("intro");
        Host.Frame();
        ((LoadFirstLevel)GameObject.FindObjectsOfType(typeof(LoadFirstLevel))[0]).happen();
        Host.Frame();
        Assert.Equal("level1", Application.loadedLevelName);

        Host.Frames(2);
        Assert.False(player.enabled);
        Assert.Equal("level2", Application.loadedLevelName);
    }
}
