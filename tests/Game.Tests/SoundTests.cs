using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Music, commentary and collision sounds (J20 to J22).
/// </summary>
public class SoundTests : EngineTest
{
    static MultiTrackController Music(out List<AudioSource> sounds)
    {
        List<AudioSource> made = new List<AudioSource>();
        MultiTrackController controller = null;
        Host.Build(() =>
        {
            GameObject root = new GameObject("MultiTrackSound");
            root.tag = "MultiTrackSound";
            Track track = root.AddComponent<Track>();
            track.trackName = "music";
            foreach (string name in new[] { "drums", "melody" })
            {
                AudioSource source = new GameObject(name).AddComponent<AudioSource>();
                source.clip = Scenes.Clip(name, 5);
                made.Add(source);
                track.sounds.Add(new SingleAudioTrack { sound = source, initialVolume = name == "drums" ? 1 : 0, name = name });
            }
            controller = root.AddComponent<MultiTrackController>();
            controller.tracks.Add(track);
        });
        sounds = made;
        return controller;
    }

    [Fact]
    public void MusicPlaysAllTracksFadesByIndexOrNameMutesAndKeepsOneController()
    {
        RegisterScenes("level1");
        List<AudioSource> sounds;
        MultiTrackController music = Music(out sounds);
        Host.Frame();
        Assert.True(sounds[0].isPlaying && sounds[1].isPlaying && sounds[1].loop);
        Assert.Equal(0, sounds[1].volume);

        music.fadeTo(0, 1, 1);
        Host.Frames(50);
        Assert.True(sounds[1].volume > 0.5f && sounds[1].volume < 1);
        Host.Frames(150);
        Assert.Equal(1, sounds[1].volume);
        music.fadeTo("music", "drums", 0.5f);
        Host.Frames(200);
        Assert.Equal(0.5f, sounds[0].volume);

        music.startCommentary();
        Assert.Equal(0.1f, sounds[0].volume, 4);
        music.endCommentary();
        Assert.Equal(0.5f, sounds[0].volume, 4);

        MuteBesidesEffect mute = null;
        ChangeTrackVolumes change = null;
        GameObject anchor = null;
        Host.Build(() =>
        {
            anchor = Make("Anchor", new Vector3(3, 0, 4));
            anchor.AddComponent<MultiTrackAnchor>();
            mute = anchor.AddComponent<MuteBesidesEffect>();
            mute.volumeTarget = 1;
            change = anchor.AddComponent<ChangeTrackVolumes>();
            change.trackName = "music";
            change.trackChanges = new List<AudioTrackChange> { new AudioTrackChange { name = "melody", newVolume = 1 } };
        });
        Host.Frame();
        Assert.Equal(new Vector3(3, 0, 4), music.transform.position);
        mute.happen();
        Assert.Equal(new[] { 1f, 0f }, new[] { sounds[0].volume, sounds[1].volume });
        change.happen();
        Host.Frames(200);
        Assert.Equal(1, sounds[1].volume);

        Application.LoadLevel("level1");
        Host.Frame();
        Assert.True(music != null);
        List<AudioSource> second;
        MultiTrackController copy = Music(out second);
        Host.Frame();
        Assert.True(copy == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("MultiTrackSound"));
    }

    [Fact]
    public void CommentaryIsRemovedWhenOffAndOnPlaysWithItsCauseLoweringMusicAndNarration()
    {
        GameObject removed = null;
        Host.Build(() => removed = new GameObject("Removed").AddComponent<CommentaryParent>().gameObject);
        Host.Frame();
        Assert.True(removed == null);

        List<AudioSource> sounds;
        Music(out sounds);
        Commentary.Instance.SetEnabled(true);
        GameObject player = null;
        CommentaryEffect commentary = null;
        Host.Build(() =>
        {
            player = TriggerTests.PlayerBody(new Vector3(20, 0, 0));
            GameObject node = new GameObject("CommentaryNode");
            node.AddComponent<CommentaryParent>();
            GameObject zone = TriggerTests.Zone("Zone", Vector3.zero);
            zone.transform.parent = node.transform;
            zone.AddComponent<Trigger>().activateInfinitely = true;
            zone.AddComponent<PlayerLocationCause>();
            commentary = zone.AddComponent<CommentaryEffect>();
            zone.GetComponent<AudioSource>().clip = Scenes.Clip("commentary", 4);
        });
        Host.Frames(2);
        AudioSource talk = commentary.GetComponent<AudioSource>();
        Assert.False(talk.isPlaying);
        player.transform.position = Vector3.zero;
        Host.Frames(50);
        Assert.True(talk.isPlaying);
        Assert.Equal(0.2f, sounds[0].volume, 4);
        player.transform.position = new Vector3(20, 0, 0);
        Host.Frames(50);
        Assert.False(talk.isPlaying);
        Assert.Equal(1, sounds[0].volume, 4);
        player.transform.position = Vector3.zero;
        Host.Frames(100);
        Assert.True(talk.isPlaying);
        Host.Frames(60);
        Assert.False(talk.isPlaying);
    }

    [Fact]
    public void ACollisionWithTheTargetTagPlaysOneOfItsClipsAndACommentaryPlayerIgnoresHits()
    {
        GameObject ball = null, wall = null, rock = null;
        Host.Build(() =>
        {
            ball = TriggerTests.Body("Ball", Vector3.zero);
            ball.AddComponent<AudioSource>();
            ball.AddComponent<WallCollisionSound>().sounds = new[] { Scenes.Clip("thud", 1), Scenes.Clip("bump", 1) };
            rock = TriggerTests.Body("Rock", new Vector3(0, 0, 5));
            rock.tag = "Corpse";
            wall = TriggerTests.Body("Wall", new Vector3(0, 0, -5));
            wall.tag = "Wall";
        });
        Host.Frame();
        ball.transform.position = new Vector3(0, 0, 4.5f);
        Host.Frame();
        AudioSource source = ball.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        ball.transform.position = new Vector3(0, 0, -4.5f);
        Host.Frame();
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip.name, new[] { "thud", "bump" });

        BreakableShape shape = null;
        Host.Build(() =>
        {
            ShapeTests.Level();
            shape = ShapeTests.Player(new Vector3(10, 0, 0)).GetComponent<BreakableShape>();
            shape.m_wallSounds = new[] { Scenes.Clip("wall", 1) };
        });
        Host.Frame();
        MethodInfo hit = typeof(BreakableShape).GetMethod("OnCollisionEnter", BindingFlags.Instance | BindingFlags.NonPublic);
        Collision onWall = new Collision { gameObject = wall, contacts = new[] { new ContactPoint { point = wall.transform.position } } };
        Commentary.Instance.SetEnabled(true);
        hit.Invoke(shape, new object[] { onWall });
        Assert.DoesNotContain(Host.Objects(), go => go.name == "One shot audio");
        Commentary.Instance.SetEnabled(false);
        hit.Invoke(shape, new object[] { onWall });
        Assert.Contains(Host.Objects(), go => go.name == "One shot audio");
    }
}
