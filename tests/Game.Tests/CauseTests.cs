using UnityEngine;
using Xunit;

/// <summary>
/// The causes a Trigger checks (J14).
/// </summary>
public class CauseTests : EngineTest
{
    [Fact]
    public void TimeAndPeriodicCausesFollowScaledTime()
    {
        TimeCause time = null;
        PeriodicActivationCause periodic = null;
        Host.Build(() =>
        {
            time = new GameObject("Time").AddComponent<TimeCause>();
            time.time = 0.5f;
            periodic = new GameObject("Periodic").AddComponent<PeriodicActivationCause>();
            periodic.period = 0.5f;
        });
        Host.Frames(20);
        Assert.False(time.check() || periodic.check());
        Host.Frames(10);
        Assert.True(time.check());
        Assert.True(periodic.check());
        Assert.False(periodic.check());
        Time.timeScale = 0;
        Host.Frames(50);
        Assert.False(periodic.check());
        Time.timeScale = 1;
        Host.Frames(26);
        Assert.True(periodic.check());
    }

    [Fact]
    public void LocationCausesFollowWhatEntersAndLeavesTheirZone()
    {
        LocationCause location = null;
        PlayerLocationCause playerAt = null;
        PlayerPassedLocationCause passed = null;
        NotPlayerLocationCause notPlayer = null;
        RainLocationCause rain = null;
        GameObject player = null, rock = null, drop = null, ghost = null;
        Host.Build(() =>
        {
            GameObject zone = TriggerTests.Zone("Zone", Vector3.zero);
            location = zone.AddComponent<LocationCause>();
            playerAt = zone.AddComponent<PlayerLocationCause>();
            passed = zone.AddComponent<PlayerPassedLocationCause>();
            notPlayer = zone.AddComponent<NotPlayerLocationCause>();
            rain = zone.AddComponent<RainLocationCause>();
            player = TriggerTests.PlayerBody(new Vector3(20, 0, 0));
            rock = TriggerTests.Body("Rock", new Vector3(-20, 0, 0));
            drop = TriggerTests.Body("Drop", new Vector3(0, 0, 20));
            drop.AddComponent<RainTimer>().duration = 100;
            ghost = TriggerTests.Zone("Ghost", new Vector3(0, 0, -20));
            ghost.AddComponent<Rigidbody>();
        });
        Host.Frame();
        ghost.transform.position = Vector3.zero;
        Host.Frame();
        Assert.False(location.check() || playerAt.check() || passed.check() || notPlayer.check() || rain.check());

        player.transform.position = Vector3.zero;
        Host.Frame();
        Assert.True(location.check() && playerAt.check() && passed.check());
        Assert.False(notPlayer.check());
        player.transform.position = new Vector3(20, 0, 0);
        Host.Frame();
        Assert.False(location.check() || playerAt.check());
        Assert.True(passed.check());

        rock.transform.position = Vector3.zero;
        Host.Frame();
        Assert.True(notPlayer.check() && location.check());
        drop.transform.position = Vector3.zero;
        drop.rigidbody.velocity = Vector3.zero;
        Host.Frame();
        Assert.True(rain.check());
    }

    [Fact]
    public void DeathLifeAndEnemyCausesFollowTheirObjects()
    {
        GameObject a = null, b = null;
        ObjectDeathCause death = null;
        ObjectLiveCause live = null;
        AnyObjectDeathCause any = null;
        AllEnemiesDestroyedCause allGone = null;
        OrCause or = null;
        Host.Build(() =>
        {
            ShapeTests.Level();
            a = ShapeTests.Shape("Enemy", new Vector3(5, 0, 0), 4, 1, true).gameObject;
            a.AddComponent<Enemy>();
            b = new GameObject("B");
            GameObject causes = new GameObject("Causes");
            death = causes.AddComponent<ObjectDeathCause>();
            death.obj = a;
            live = causes.AddComponent<ObjectLiveCause>();
            live.obj = a;
            any = causes.AddComponent<AnyObjectDeathCause>();
            any.obj = new GameObject[] { b, a };
            allGone = causes.AddComponent<AllEnemiesDestroyedCause>();
            or = causes.AddComponent<OrCause>();
            or.causes = new Cause[] { death, allGone };
        });
        Host.Frame();
        Assert.True(live.check());
        Assert.False(death.check() || any.check() || allGone.check() || or.check());
        Object.Destroy(a);
        Host.Frame();
        Assert.True(death.check() && any.check() && allGone.check() && or.check());
        Assert.False(live.check());
    }

    [Fact]
    public void AllyCausesFollowTheFollowingFriendliesAndTheQueueCauseTheNarration()
    {
        Friendly friendly = null;
        PlayerHasAlly ally = null;
        PlayerHasNoAlly noAlly = null;
        NarrationQueueEmptyCause empty = null;
        Host.Build(() =>
        {
            ShapeTests.Level();
            ShapeTests.Player(Vector3.zero).enabled = false;
            friendly = ShapeTests.Shape("Friendly", new Vector3(-5, 0, 0), 5, 1, true).gameObject.AddComponent<Friendly>();
            GameObject causes = new GameObject("Causes");
            ally = causes.AddComponent<PlayerHasAlly>();
            noAlly = causes.AddComponent<PlayerHasNoAlly>();
            empty = causes.AddComponent<NarrationQueueEmptyCause>();
        });
        Host.Frame();
        Assert.True(noAlly.check());
        Assert.False(ally.check() || empty.check());
        friendly.SawPlayer();
        Assert.True(ally.check());
        Assert.False(noAlly.check());

        Host.Frames(10);
        Assert.True(empty.check());
        NarrationManager.Instance.Append(Scenes.MakeNarration("line", 1, 1, "Hello."));
        Assert.False(empty.check());
        Host.Frames(60);
        Assert.True(empty.check());
    }
}
