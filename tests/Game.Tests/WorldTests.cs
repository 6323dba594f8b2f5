/*
 * Checks checkpoints, scoring, camera follow, rain and small behaviour components by stepping the
 * example scenes through the test host frame by frame. Objects are built or moved between frames,
 * and the state they leave on transforms, materials, GUI draw records or the checkpoint singleton
 * is asserted. The checkpoint test also destroys the player and waits for a respawn, so frame
 * counts and the order of moves matter. Each test loads its own scene first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Checkpoints, score and the small behaviours, in the example's scenes.
/// </summary>
public class WorldTests : EngineTest
{
    [Fact]
    public void TheFirstEntryToACheckpointIsKeptAndAfterALossThePlayerComesBackThereWithItsShapeAndFollowers()
    {
        Load("level1");
        GameObject player = Find("Player");
        player.transform.position = new Vector3(-6, 0, 0);
        Host.Frame();
        BreakableShape shape = player.GetComponent<BreakableShape>();
        // A four-point square replaces the player's outline so the saved and restored point counts
        // can be checked as 4.
        shape.irregularPoints = new List<Vector2> { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(-1, -1), new Vector2(1, -1) };
        shape.createMesh();
        player.transform.position = new Vector3(1, 0, -10);
        Host.Frame();
        CheckPointSingleton.CheckPointData saved = CheckPointSingleton.Instance.GetCurrCheckPoint();
        // The player stands at x 1 but the saved spawn is x 0, so the spawn comes from the
        // checkpoint, not from the player.
        Assert.Equal(new Vector3(0, 0, -10), saved.m_vSpawnPosition);
        Assert.Equal(1, saved.m_iNumFriendlies);
        Assert.Equal(4, saved.m_ShapePoints.Count);
        // Leaving and coming back must not save again: Assert.Same requires the very same data
        // object as before.
        player.transform.position = new Vector3(0, 0, 10);
        Host.Frame();
        player.transform.position = new Vector3(0, 0, -10);
        Host.Frame();
        Assert.Same(saved, CheckPointSingleton.Instance.GetCurrCheckPoint());

        Object.Destroy(player);
        Host.Frame();
        // The respawn can take many frames, so the loop waits up to 300 for a new Player before
        // the asserts.
        for (int i = 0; i < 300 && Find("Player") == null; ++i)
            Host.Frame();
        player = Find("Player");
        Assert.Equal(new Vector3(0, 0, -10), player.transform.position);
        Assert.Equal(saved.m_qSpawnRotation.eulerAngles.y, player.transform.rotation.eulerAngles.y, 2);
        // The camera is placed 20 units above the spawn point.
        Assert.Equal(new Vector3(0, 20, -10), Camera.main.transform.position);
        Assert.Equal(1, Count("SpawnedFriendly"));
        // The restored outline is checked one frame after the respawn.
        Host.Frame();
        Assert.Equal(4, player.GetComponent<RageSpline>().GetPointCount());

        // Entering a second checkpoint replaces the saved one, so only the first entry to each
        // checkpoint is kept.
        Scenes.Zone("CheckPoint2", new Vector3(0, 0, -20), new Vector3(4, 100, 4)).AddComponent<CheckPoint>();
        player.transform.position = new Vector3(0, 0, -20);
        Host.Frame();
        Assert.Equal(new Vector3(0, 0, -20), CheckPointSingleton.Instance.GetCurrCheckPoint().m_vSpawnPosition);
    }

    [Fact]
    public void ScoreCounterCountsTheHerosDistanceUntilGameOverAndCornerBoxDrawsItsBox()
    {
        Load("arena");
        ScoreCounter counter = Scenes.Obj("Counter", Vector3.zero).AddComponent<ScoreCounter>();
        counter.hero = Find("Player");
        counter.guitext = Scenes.Obj("CounterText", Vector3.zero).AddComponent<GUIText>();
        Scenes.Obj("Corner", Vector3.zero).AddComponent<CornerBox>();
        Host.Frame();
        Assert.Equal("Score: 0", counter.guitext.text);
        counter.hero.transform.position = new Vector3(10.3f, 0, 0);
        Host.Frame();
        // With the hero at x 10.3 the text must read 11.
        Assert.Equal("Score: 11", counter.guitext.text);
        // After GameOver the score stops changing even though the hero moves on to x 20.
        counter.GameOver();
        counter.hero.transform.position = new Vector3(20, 0, 0);
        Host.Frame();
        Assert.Equal("Score: 11", counter.guitext.text);
        Assert.Equal(new Color(0, 0.75f, 0), counter.guitext.material.color);
        // The box sits 220 pixels in from the right and 120 up from the bottom of a 1024 by 768
        // screen.
        Assert.Contains(GUI.Drawn, e => e.Kind == "Box" && e.Rect.x == 1024 - 220 && e.Rect.y == 768 - 120);
        Assert.Contains(GUI.Drawn, e => e.Text == "Enemies killed:");
    }

    [Fact]
    public void TheCameraFollowsWithinItsBoundsAndTheRainFallsAndGoesAfterItsTime()
    {
        Load("level1");
        Transform cam = Camera.main.transform;
        Find("Player").transform.position = new Vector3(50, 0, 5);
        Host.Frames(2);
        // The camera covers 40 percent of the remaining gap each frame toward (30, 20, 5), with x
        // held at 30 although the player is at 50. For example, x goes from 12 to 12 + 0.4 × 18 =
        // 19.2, and z from 2 to 2 + 0.4 × 3 = 3.2.
        Assert.Equal(new Vector3(12, 20, 2), cam.position);
        Host.Frame();
        Assert.Equal(new Vector3(19.2f, 20, 3.2f), cam.position);
        Host.Frames(50);
        Assert.Equal(new Vector3(30, 20, 5), cam.position);

        Host.Frames(150);
        GameObject drop = Find("Raindrop(Clone)");
        // Raindrops move at about -50 along z.
        Assert.Equal(-50, drop.rigidbody.velocity.z, 0);
        // With the spawner off, 105 frames are enough for every drop's timer to remove it.
        Find("Rain").GetComponent<CreateRain>().enabled = false;
        Host.Frames(105);
        Assert.Null(Find("Raindrop(Clone)"));
    }

    [Fact]
    public void SmallBehavioursShakeBeatFadeWithThePlayerInsideAndRoll()
    {
        Load("level2");
        ShakeObject shake = Scenes.Obj("Shaking", new Vector3(5, 0, 5)).AddComponent<ShakeObject>();
        GameObject zone = Scenes.Zone("Fader", new Vector3(0, 0, -20), new Vector3(4, 100, 4));
        // A renderer is added so the fader has a material whose alpha can be read.
        zone.AddComponent<Renderer>();
        MaterialFader fader = zone.AddComponent<MaterialFader>();
        GameObject ball = Scenes.Obj("Ball", new Vector3(0, 50, 0));
        ball.AddComponent<Rigidbody>();
        Prop prop = ball.AddComponent<Prop>();
        Rolling rolling = ball.AddComponent<Rolling>();
        rolling.gravity = 10;
        rolling.moveForce = 10;
        Host.Frames(60);
        // The object is displaced while shaking, then back at its start after 75 frames.
        Assert.NotEqual(new Vector3(5, 0, 5), shake.transform.position);
        Host.Frames(15);
        Assert.Equal(new Vector3(5, 0, 5), shake.transform.position);

        Transform core = Find("Core(Clone)").transform;
        bool grew = false;
        for (int i = 0; i < 100; ++i)
        {
            Host.Frame();
            // The core's scale is sampled every frame because the beat only has to exceed 1.05 at
            // some point, not at the end.
            grew |= core.localScale.x > 1.05f;
        }
        Assert.True(grew);

        GameObject player = Find("Player");
        player.transform.position = new Vector3(0, 0, -20);
        Host.Frames(38);
        // With the player inside for 38 frames, the material has faded to about half alpha.
        Assert.Equal(0.5f, fader.renderer.material.color.a, 1);
        player.transform.position = Vector3.zero;
        Host.Frames(2);
        // Two frames after the player leaves, alpha is already back above 0.9.
        Assert.True(fader.renderer.material.color.a > 0.9f);

        // The ball has not moved yet because the prop is still inactive.
        Assert.Equal(Vector3.zero, rolling.rigidbody.velocity);
        prop.activeProp = true;
        Host.Frame();
        // Once active, the ball falls (negative y) and spins about positive z.
        Assert.True(rolling.rigidbody.velocity.y < 0 && rolling.rigidbody.angularVelocity.z > 0);
    }
}
