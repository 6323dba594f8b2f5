using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named group of looping sounds. Fade state is kept in lists parallel to sounds.
/// </summary>
public class Track : MonoBehaviour {
	public string trackName;
	public static float defaultVolume = 1f;
	public List<SingleAudioTrack> sounds;
	public bool startFirstTrack;
	
	// Variables used in fading
	// Changing any of these manually while the track is fading is HIGHLY UNRECOMMENDED
	internal List<float> targetFadeVol;
	internal List<bool> currentlyFading;
	internal List<float> fadeDuration;
	internal List<float> lastFadeTick;
	
	// Use this for initialization
	void Awake () {
		
		targetFadeVol = new List<float>();
		currentlyFading = new List<bool>();
		fadeDuration = new List<float>();
		lastFadeTick = new List<float>();
		
		// Fade entries are only created here, so sounds added after Awake have no fade slots and
		// break the controller's per-index loops. Fade targets start at 0.
		foreach(SingleAudioTrack s in sounds) {
			s.sound.loop = true;
			targetFadeVol.Add(0);
			currentlyFading.Add(false);
			fadeDuration.Add(0);
			lastFadeTick.Add(0);
		}
	}
}
