using UnityEngine;
using Xunit;

/// <summary>
/// Level scripting: Trigger with its causes and effects (J13 to J17).
/// </summary>
public class TriggerTests : EngineTest
{
    internal static GameObject Body(string name, Vector3 position)
    {
        GameObject body = Make(name, position);
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>();
        return body;
    }

    internal static GameObject PlayerBody(Vector3 position)
    {
        GameObject player = Body("Player", position);
        player.tag = "Player";
        player.AddComponent<PlayerMovementScript>().enabled = false;
        return player;
    }

    internal static GameObject Zone(string name, Vector3 position)
    {
        GameObject zone = Make(name, position);
        zone.AddComponent<BoxCollider>().size = new Vector3(4, 100, 4);
        zone.GetComponent<BoxCollider>().isTrigger = true;
        return zone;
    }

    internal static int Count(string name)
    {
        return Host.Objects().FindAll(go => go.name == name).Count;
    }

    [Fact]
    public void TriggerRunsItsEffectsOnlyWhileEveryCauseHoldsAsOftenAsAllowed()
    {
        GameObject player = null;
        Trigger twice = null, endless = null;
        CommentaryEffect ongoing = null;
        GameObject once = Host.Prefab("Once"), always = Host.Prefab("Always");
        Host.Build(() =>
        {
            player = PlayerBody(new Vector3(20, 0, 0));
            GameObject zone = Zone("Zone", Vector3.zero);
            twice = zone.AddComponent<Trigger>();
            twice.activationsAllowed = 2;
            zone.AddComponent<PlayerLocationCause>();
            zone.AddComponent<InstantiateEffect>().prefab = once;
            GameObject timer = Make("Timer", Vector3.zero);
            timer.transform.parent = zone.transform;
            timer.AddComponent<TimeCause>().time = 0.1f;

            GameObject zone2 = Zone("Zone2", Vector3.zero);
            endless = zone2.AddComponent<Trigger>();
            endless.activateInfinitely = true;
            zone2.AddComponent<PlayerLocationCause>();
            zone2.AddComponent<InstantiateEffect>().prefab = always;
            ongoing = zone2.AddComponent<CommentaryEffect>();
            zone2.GetComponent<AudioSource>().clip = AudioClip.Create("talk", 44100 * 10, 1, 44100, false);
        });
        Host.Frames(10);
        Assert.Equal(0, Count("Once(Clone)") + Count("Always(Clone)"));
        Assert.Equal("PlayerLocation, Time", twice.causeList());
        Assert.Equal("PlayerLocation -> Instantiate, Commentary", endless.causeList() + " -> " + endless.effectList());

        player.transform.position = Vector3.zero;
        Host.Frames(3);
        Assert.Equal(2, Count("Once(Clone)"));
        Assert.Equal(3, Count("Always(Clone)"));
        Assert.True(ongoing.isHappening() && ongoing.GetComponent<AudioSource>().isPlaying);

        player.transform.position = new Vector3(20, 0, 0);
        Host.Frames(3);
        Assert.Equal(3, Count("Always(Clone)"));
        Assert.False(ongoing.isHappening() || ongoing.GetComponent<AudioSource>().isPlaying);
        player.transform.position = Vector3.zero;
        Host.Frame();
        Assert.Equal(2, Count("Once(Clone)"));
        Assert.Equal(4, Count("Always(Clone)"));
    }
}
