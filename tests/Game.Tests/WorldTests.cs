using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Checkpoints, score, camera and the small behaviours (J23 to J25).
/// </summary>
public class WorldTests : EngineTest
{
    [Fact]
    public void ACheckpointKeepsTheFirstEntryAndARestartPutsThePlayerBackWithShapeAndFollowers()
    {
        PlayerMovementScript player = null;
        Friendly friendly = null;
        Host.RegisterScene("level1", () =>
        {
            ShapeTests.Level();
            GameObject friendPrefab = Host.Prefab("Friend");
            friendPrefab.AddComponent<Friendly>();
            PrefabManager.Instance.m_Friendly = friendPrefab;
            player = ShapeTests.Player(Vector3.zero);
            player.enabled = false;
            player.gameObject.AddComponent<PlayerSpawning>();
            friendly = ShapeTests.Shape("Friendly", new Vector3(-5, 0, 0), 5, 1, true).gameObject.AddComponent<Friendly>();
            TriggerTests.Zone("CheckPoint", new Vector3(0, 0, -10)).AddComponent<CheckPoint>();
        });
        Host.LoadScene("level1");
        Host.Frame();
        friendly.SawPlayer();
        player.transform.position = new Vector3(1, 0, -10);
        player.transform.rotation = Quaternion.Euler(90, 30, 0);
        Host.Frame();
        CheckPointSingleton.CheckPointData saved = CheckPointSingleton.Instance.GetCurrCheckPoint();
        Assert.Equal(new Vector3(0, 0, -10), saved.m_vSpawnPosition);
        Assert.Equal(1, saved.m_iNumFriendlies);
        Assert.Equal(3, saved.m_ShapePoints.Count);

        BreakableShape shape = player.GetComponent<BreakableShape>();
        shape.irregularPoints = new List<Vector2> { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(-1, -1), new Vector2(1, -1) };
        shape.createMesh();
        player.transform.position = new Vector3(20, 0, 0);
        Host.Frame();
        player.transform.position = new Vector3(0, 0, -10);
        Host.Frame();
        Assert.Same(saved, CheckPointSingleton.Instance.GetCurrCheckPoint());
        Assert.Equal(3, saved.m_ShapePoints.Count);

        LevelProgression.Instance.load();
        Application.LoadLevel("level1");
        Host.Frames(2);
        Assert.Equal(new Vector3(0, 0, -10), player.transform.position);
        Assert.Equal(30, player.transform.rotation.eulerAngles.y, 2);
        Assert.Equal(3, player.GetComponent<BreakableShape>().m_points.Count);
        Assert.Equal(new Vector3(0, 20, -10), Camera.main.transform.position);
        Assert.Single(Host.Objects().FindAll(go => go.name == "SpawnedFriendly"));
    }

    [Fact]
    public void ScoreCountsWholeSecondsAliveKeepsTheHighScoreAndShowsItsTexts()
    {
        Score score = null;
        ScoreCounter counter = null;
        GameObject hero = null;
        Host.RegisterScene("arena", () =>
        {
            Progression(0, "level1");
            TriggerTests.PlayerBody(Vector3.zero);
            score = new GameObject("Score").AddComponent<Score>();
            new GameObject("Timer").AddComponent<IncreaseScoreWithTime>();
            hero = Make("Hero", new Vector3(3, 0, 0));
            counter = new GameObject("Counter").AddComponent<ScoreCounter>();
            counter.hero = hero;
            counter.guitext = new GameObject("CounterText").AddComponent<GUIText>();
            new GameObject("Corner").AddComponent<CornerBox>();
        });
        Host.LoadScene("arena");
        Host.Frames(76);
        Assert.Equal(1, score.GetScore());
        Assert.Equal("Score: 1", score.guiText.text);
        Host.Frames(50);
        Assert.Equal(2, score.GetScore());

        Assert.Equal("Score: 0", counter.guitext.text);
        hero.transform.position = new Vector3(10.3f, 0, 0);
        Host.Frame();
        Assert.Equal("Score: 11", counter.guitext.text);
        counter.GameOver();
        hero.transform.position = new Vector3(20, 0, 0);
        Host.Frame();
        Assert.Equal("Score: 11", counter.guitext.text);
        Assert.Equal(new Color(0, 0.75f, 0), counter.guitext.material.color);
        Assert.Contains(GUI.Drawn, e => e.Kind == "Box" && e.Rect.x == 1024 - 220 && e.Rect.y == 768 - 120);
        Assert.Contains(GUI.Drawn, e => e.Text == "Enemies killed:");

        score.SetHighScore(42);
        Host.Reset();
        Assert.Equal(42, Score.Instance.GetHighScore());
    }

    [Fact]
    public void CameraFollowsWithinItsBoundsZoomsAndRainDropsGoAfterTheirTime()
    {
        CameraController controller = null;
        GameObject target = null;
        GameObject drop = Host.Prefab("Drop");
        drop.AddComponent<Rigidbody>();
        drop.AddComponent<RainTimer>();
        CreateRain rain = null;
        Host.Build(() =>
        {
            controller = MainCamera(new Vector3(0, 20, 0), Quaternion.identity).gameObject.AddComponent<CameraController>();
            controller.m_MinXPos = -10;
            controller.m_MaxXPos = 10;
            controller.m_MinZPos = -10;
            controller.m_MaxZPos = 10;
            target = Make("Target", Vector3.zero);
            target.tag = "Player";
            rain = Make("Rain", new Vector3(0, 0, 50)).AddComponent<CreateRain>();
            rain.raindrop = drop;
            rain.strength = 1;
            rain.dropDuration = 1;
        });
        Host.Frame();
        target.transform.position = new Vector3(30, 0, 5);
        Host.Frame();
        Host.Frame();
        Assert.Equal(new Vector3(4, 20, 2), controller.transform.position);
        Host.Frame();
        Assert.Equal(new Vector3(6.4f, 20, 3.2f), controller.transform.position);

        controller.Zoom(10, 0.3f);
        Host.Frames(10);
        float size = controller.camera.orthographicSize;
        Assert.True(size > 5 && size < 10);
        Host.Frames(100);
        Assert.True(System.Math.Abs(controller.camera.orthographicSize - 10) < 0.1f);

        rain.enabled = false;
        List<GameObject> drops = Host.Objects().FindAll(go => go.name == "Drop(Clone)");
        Assert.InRange(drops.Count, 48, 53);
        Assert.Equal(-50, drops[0].rigidbody.velocity.z, 0);
        Host.Frames(49);
        Assert.True(drops[drops.Count - 1] != null);
        Host.Frames(3);
        Assert.Empty(Host.Objects().FindAll(go => go.name == "Drop(Clone)"));
    }

    [Fact]
    public void SmallBehavioursShakeBeatFadeRollAndCallToAction()
    {
        ShakeObject shake = null;
        Core core = null;
        MaterialFader fader = null;
        Rolling rolling = null;
        Prop prop = null;
        GameObject player = null, call = null;
        Host.Build(() =>
        {
            MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
            shake = Make("Shaking", new Vector3(5, 0, 5)).AddComponent<ShakeObject>();
            core = Make("Core", Vector3.zero).AddComponent<Core>();
            GameObject zone = TriggerTests.Zone("Fader", new Vector3(50, 0, 0));
            zone.AddComponent<Renderer>();
            fader = zone.AddComponent<MaterialFader>();
            player = TriggerTests.PlayerBody(new Vector3(80, 0, 0));
            GameObject ball = Make("Ball", new Vector3(0, 50, 0));
            ball.AddComponent<Rigidbody>();
            prop = ball.AddComponent<Prop>();
            rolling = ball.AddComponent<Rolling>();
            rolling.gravity = 10;
            rolling.moveForce = 10;
            call = Make("Call", new Vector3(2, 1, 0));
            call.AddComponent<BoxCollider>();
            call.AddComponent<Renderer>().sharedMaterial = new Material { color = new Color(0.2f, 0.4f, 0.6f) };
            call.AddComponent<CallToAction>().m_URL = "http://call.example";
        });
        Host.Frames(60);
        Assert.NotEqual(new Vector3(5, 0, 5), shake.transform.position);
        Host.Frames(15);
        Assert.Equal(new Vector3(5, 0, 5), shake.transform.position);

        bool grew = false;
        for (int i = 0; i < 100; ++i)
        {
            Host.Frame();
            grew |= core.transform.localScale.x > 1.05f;
        }
        Assert.True(grew);

        player.transform.position = new Vector3(50, 0, 0);
        Host.Frames(38);
        Assert.Equal(0.5f, fader.renderer.material.color.a, 1);
        player.transform.position = new Vector3(80, 0, 0);
        Host.Frames(2);
        Assert.True(fader.renderer.material.color.a > 0.9f);

        Assert.Equal(Vector3.zero, rolling.rigidbody.velocity);
        prop.activeProp = true;
        Host.Frame();
        Assert.True(rolling.rigidbody.velocity.y < 0 && rolling.rigidbody.angularVelocity.z > 0);

        Vector3 screen = Camera.main.WorldToScreenPoint(call.transform.position);
        Input.SetMouse(screen.x, screen.y);
        Host.Frame();
        Assert.Equal(Color.gray, call.renderer.material.color);
        Input.Click(screen.x, Screen.height - screen.y);
        Host.Frame();
        Assert.Equal("http://call.example", Host.OpenedUrls[0]);
        Input.SetMouse(0, 0);
        Host.Frames(2);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), call.renderer.material.color);
    }
}
