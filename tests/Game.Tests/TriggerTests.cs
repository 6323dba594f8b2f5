/*
 * Drives the example scenes frame by frame through the test host to check triggers and their
 * causes. The first test runs a scene trigger with a capped activation count, then waits for a
 * spawner trigger in the arena scene. The others attach each cause to a fresh object, move objects
 * or change the time scale, and read check() after each frame. Each test loads its own scene
 * before using Find or Scenes.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Trigger and its causes, in the example's scenes.
/// </summary>
public class TriggerTests : EngineTest
{
    [Fact]
    public void ATriggerRunsItsEffectsWhenItsCausesHoldAsOftenAsAllowedOrWithoutEnd()
    {
        Load("level1");
        Trigger east = Find("EastZone").GetComponent<Trigger>();
        // The cause and effect lists are joined into one string, so a change to either list or its
        // order fails this assert.
        Assert.Equal("PlayerPassedLocation -> DebugLog, CameraZoomChange, TestingEvent, Crossfade", east.causeList() + " -> " + east.effectList());
        east.activationsAllowed = 2;
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        Host.Frames(5);
        Find("Player").transform.position = new Vector3(10, 0, -2);
        Host.Frames(5);
        System.Console.SetOut(console);
        // Splitting on the message gives one more part than there are matches, so subtracting 1
        // counts the occurrences: two messages means two runs.
        Assert.Equal(2, output.ToString().Split("The player passed the east zone.").Length - 1);

        Load("arena");
        // The 200-frame bound makes the test fail at the asserts below if nothing spawns, rather
        // than loop forever.
        for (int i = 0; i < 200 && Count("Enemy(Clone)") == 0; ++i)
            Host.Frame();
        GameObject enemy = Find("Enemy(Clone)");
        Assert.Equal(new Vector3(20, 0, 20), enemy.transform.position);
        // The last argument is decimal precision, so an x angle of about 90 degrees passes.
        Assert.Equal(90, enemy.transform.rotation.eulerAngles.x, 1);
        Host.Frames(160);
        // After 160 more frames the spawner must have added exactly one more clone.
        Assert.Equal(2, Count("Enemy(Clone)"));
    }

    [Fact]
    public void TimeAndPeriodicCausesFollowScaledTime()
    {
        Load("level2");
        GameObject causes = Scenes.Obj("Causes", Vector3.zero);
        TimeCause time = causes.AddComponent<TimeCause>();
        // The assertions need 20 frames to fall short of 0.5 s of scaled time and 30 frames to
        // reach it, for both causes.
        time.time = 0.5f;
        PeriodicActivationCause periodic = causes.AddComponent<PeriodicActivationCause>();
        periodic.period = 0.5f;
        Host.Frames(20);
        Assert.False(time.check() || periodic.check());
        Host.Frames(10);
        Assert.True(time.check());
        Assert.True(periodic.check());
        // A second check right after a true one is false, so a periodic check uses up its
        // activation.
        Assert.False(periodic.check());
        // With a time scale of zero, 50 frames add no scaled time and the period never elapses.
        Time.timeScale = 0;
        Host.Frames(50);
        Assert.False(periodic.check());
        Time.timeScale = 1;
        // After scale 1 is restored, 26 frames are enough for a new period.
        Host.Frames(26);
        Assert.True(periodic.check());
    }

    [Fact]
    public void LocationCausesFollowWhatEntersAndLeavesTheirZone()
    {
        Load("level2");
        GameObject zone = Scenes.Zone("Zone", new Vector3(0, 0, -20), new Vector3(4, 100, 4));
        LocationCause location = zone.AddComponent<LocationCause>();
        PlayerLocationCause playerAt = zone.AddComponent<PlayerLocationCause>();
        PlayerPassedLocationCause passed = zone.AddComponent<PlayerPassedLocationCause>();
        NotPlayerLocationCause notPlayer = zone.AddComponent<NotPlayerLocationCause>();
        RainLocationCause rain = zone.AddComponent<RainLocationCause>();
        GameObject player = Find("Player");
        GameObject rock = Scenes.Shape(new GameObject("Rock"), new Vector3(-20, 0, -20), 4, 1, Color.white);
        GameObject drop = (GameObject)Object.Instantiate(Scenes.s_RaindropPrefab, new Vector3(20, 0, -20), Quaternion.identity);
        // The long duration keeps the raindrop alive for the whole test.
        drop.GetComponent<RainTimer>().duration = 100;
        Host.Frame();
        // Its velocity is zeroed after the first frame so it stays where it is placed instead of
        // falling through the zone.
        drop.rigidbody.velocity = Vector3.zero;
        Assert.False(location.check() || playerAt.check() || passed.check() || notPlayer.check() || rain.check());

        rock.transform.position = new Vector3(0, 0, -20);
        Host.Frame();
        // A non-player object in the zone satisfies the general and not-player causes but neither
        // player cause.
        Assert.True(notPlayer.check() && location.check());
        Assert.False(playerAt.check() || passed.check());
        rock.transform.position = new Vector3(-20, 0, -20);
        Host.Frame();
        Assert.False(location.check() || notPlayer.check());

        player.transform.position = new Vector3(0, 0, -20);
        Host.Frame();
        Assert.True(location.check() && playerAt.check() && passed.check());
        player.transform.position = Vector3.zero;
        Host.Frame();
        Assert.False(location.check() || playerAt.check() || notPlayer.check());
        // The passed cause stays true after the player leaves, unlike the plain player location
        // cause.
        Assert.True(passed.check());

        drop.transform.position = new Vector3(0, 0, -20);
        drop.rigidbody.velocity = Vector3.zero;
        Host.Frame();
        Assert.True(rain.check());
    }

    [Fact]
    public void DeathLifeEnemyAndAllyCausesFollowTheirObjects()
    {
        Load("level1");
        GameObject enemy = Find("Enemy");
        GameObject causes = Scenes.Obj("Causes", Vector3.zero);
        ObjectDeathCause death = causes.AddComponent<ObjectDeathCause>();
        death.obj = enemy;
        ObjectLiveCause live = causes.AddComponent<ObjectLiveCause>();
        live.obj = enemy;
        AnyObjectDeathCause any = causes.AddComponent<AnyObjectDeathCause>();
        // The any-death cause watches two objects, and destroying only the enemy is enough for it.
        any.obj = new[] { Find("Block"), enemy };
        AllEnemiesDestroyedCause allGone = causes.AddComponent<AllEnemiesDestroyedCause>();
        OrCause or = causes.AddComponent<OrCause>();
        // The or cause holds while either the enemy's death or the all-enemies cause holds.
        or.causes = new Cause[] { death, allGone };
        PlayerHasAlly ally = causes.AddComponent<PlayerHasAlly>();
        PlayerHasNoAlly noAlly = causes.AddComponent<PlayerHasNoAlly>();
        Host.Frame();
        Assert.True(live.check() && noAlly.check());
        Assert.False(death.check() || any.check() || allGone.check() || or.check() || ally.check());

        // The asserts at 124 expect this position to give the player an ally.
        Find("Player").transform.position = new Vector3(-6, 0, 0);
        // Destroy takes effect at the end of a frame, so the checks wait one frame.
        Object.Destroy(enemy);
        Host.Frame();
        Assert.True(death.check() && any.check() && allGone.check() && or.check() && ally.check());
        Assert.False(live.check() || noAlly.check());
    }
}
