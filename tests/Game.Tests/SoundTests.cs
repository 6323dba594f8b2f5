/*
 * Checks sound: one music controller kept across scenes with tracks faded by index or name and
 * moved by an anchor, commentary that plays only while its zone is held and lowers the music, and
 * collision sounds chosen by tag. Effects are added to EastZone and fired by moving the player
 * into it, then volumes and positions are read after counted frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Music, commentary and collision sounds, in the example's scenes.
/// </summary>
public class SoundTests : EngineTest
{
    [Fact]
    public void OneMusicControllerPlaysAllTracksAcrossLevelsFadesByIndexOrNameMutesAndFollowsItsAnchor()
    {
        Load("MainMenu");
        GameObject music = Find("MultiTrackSound");
        AudioSource drums = Find("drums").GetComponent<AudioSource>(), melody = Find("melody").GetComponent<AudioSource>();
        Assert.True(drums.isPlaying && melody.isPlaying && melody.loop);
        // The melody loops from the start at volume 0.
        Assert.Equal(0, melody.volume);

        Host.LoadScene("level1");
        GameObject east = Find("EastZone");
        east.AddComponent<MultiTrackAnchor>();
        MuteBesidesEffect mute = east.AddComponent<MuteBesidesEffect>();
        mute.soundNumber = 1;
        mute.volumeTarget = 1;
        ChangeTrackVolumes change = east.AddComponent<ChangeTrackVolumes>();
        change.trackName = "music";
        change.trackChanges = new List<AudioTrackChange> { new AudioTrackChange { name = "drums", newVolume = 0.5f } };
        Host.Frame();
        // After loading level1 only the menu's controller carries the MultiTrackSound tag.
        Assert.Equal(new[] { music }, GameObject.FindGameObjectsWithTag("MultiTrackSound"));
        Find("Player").transform.position = new Vector3(10, 0, -2);
        Host.Frames(2);
        // The anchor moves the music object to (10, 0, 0) when the zone fires.
        Assert.Equal(new Vector3(10, 0, 0), music.transform.position);
        // The drums are still fading two frames in, while the melody is set to 1 at once; after
        // 200 frames the drums rest at 0.5.
        Assert.InRange(drums.volume, 0.01f, 0.3f);
        Assert.Equal(1, melody.volume);
        Host.Frames(200);
        Assert.Equal(0.5f, drums.volume);
        Assert.Equal(1, melody.volume);
    }

    [Fact]
    public void CommentaryIsRemovedWhenOffAndOnPlaysWhileItsCauseHoldsLoweringTheMusicAndThePlayerIgnoresHits()
    {
        Load("level2");
        // With commentary off, level2's CommentaryNode is removed.
        Assert.Null(Find("CommentaryNode"));

        Load("level1");
        // Commentary is turned on in level1, and that setting holds when level2 is loaded.
        Commentary.Instance.SetEnabled(true);
        Host.Frame();
        AudioSource drums = Find("drums").GetComponent<AudioSource>();
        Load("level2");
        GameObject player = Find("Player");
        AudioSource talk = Find("CommentaryZone").GetComponent<AudioSource>();
        Host.Frame();
        Assert.False(talk.isPlaying);
        // x -6 is inside the commentary zone: the talk plays and the drums drop to 0.2; leaving
        // stops it and restores them.
        player.transform.position = new Vector3(-6, 0, 0);
        Host.Frames(50);
        Assert.True(talk.isPlaying);
        Assert.Equal(0.2f, drums.volume, 4);
        player.transform.position = Vector3.zero;
        Host.Frames(50);
        Assert.False(talk.isPlaying);
        Assert.Equal(1, drums.volume, 4);
        player.transform.position = new Vector3(-6, 0, 0);
        Host.Frames(100);
        Assert.True(talk.isPlaying);
        // Back in the zone it plays again, but 60 frames later it has stopped though the player is
        // still there.
        Host.Frames(60);
        Assert.False(talk.isPlaying);

        Load("level1");
        Find("Player").transform.position = new Vector3(-15, 0, 0);
        Host.Frame();
        // With commentary on, the wall at x -15 makes no one-shot sound.
        Assert.Null(Find("One shot audio"));
    }

    [Fact]
    public void HittingAWallOrACorpsePlaysOneOfTheClipsOfThatTag()
    {
        Load("level1");
        GameObject player = Find("Player");
        AudioSource source = player.GetComponent<AudioSource>();
        // x -15 hits a wall: the player plays thud or bump, and a one-shot plays the wall clip.
        player.transform.position = new Vector3(-15, 0, 0);
        Host.Frame();
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip.name, new[] { "thud", "bump" });
        Assert.Equal("wall", Find("One shot audio").GetComponent<AudioSource>().clip.name);

        // This point reaches a corpse, whose clip is crunch.
        player.transform.position = new Vector3(24, 0, 12);
        Host.Frame();
        Assert.Equal("crunch", source.clip.name);
    }
}
