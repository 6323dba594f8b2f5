using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays every sound of every track at once and mixes them by volume. Commentary ducks everything
/// to a fifth of its volume.
/// </summary>
public class MultiTrackController : MonoBehaviour {
	public List<Track> tracks;
	protected bool isCommentary;
	
	public static int defaultFadeDuration = 1;
	public static float volumeEpsilon = 0.05f;
	
	//gets called to start/end commentary
	public void startCommentary() {
		isCommentary = true;
		foreach(Track t in tracks) {
			foreach(SingleAudioTrack s in t.sounds) {
				s.sound.volume *= 0.2f;	
			}
			for(int i = 0; i != t.targetFadeVol.Count; i++) {
				t.targetFadeVol[i] *= 0.2f;	
			}
		}
	}
	public void endCommentary() {
		isCommentary = false;	
		foreach(Track t in tracks) {
			foreach(SingleAudioTrack s in t.sounds) {
				s.sound.volume *= 5f;
			}
			for(int i = 0; i != t.targetFadeVol.Count; i++) {
				t.targetFadeVol[i] *= 5f;	
			}
		}
	}
	
	// Awake is run before the first Update
	void Awake() {
		//we don't want multiple MultiTrackControllers playing all of their tracks on top of each other, so only the first gets to live
		if(GameObject.FindGameObjectsWithTag("MultiTrackSound").Length > 1) {
			Destroy (this.gameObject);	
			return;
		}
		else {
			DontDestroyOnLoad(this);	
		}
		
		//this resets the tracks to the correct initial position in case they start with a different volume but this object persists over levels
		for(int i = 0; i < tracks.Count; i++) {
			Track t = tracks[i];	
			foreach(SingleAudioTrack s in t.sounds) {
				s.sound.volume = s.initialVolume;
			}
		}
		
		PlayAll();
	}
	
	public void PlayAll() {
		foreach(Track t in tracks) {
			foreach(SingleAudioTrack s in t.sounds) {
				s.sound.Play();	
			}	
		}
	}
	
	public void MuteAll() {
		foreach(Track t in tracks) {
			foreach(SingleAudioTrack s in t.sounds) {
				s.sound.volume = 0f;
			}	
			// Fades still running would raise the muted sounds again.
			for(int i = 0; i != t.currentlyFading.Count; i++) {
				t.currentlyFading[i] = false;
			}
		}	
	}
	
	/// <summary>
	/// Matches only the first track with this name and the first sound in it with this name. An
	/// unknown name does nothing.
	/// </summary>
	public void fadeTo(string track, string sound, float v) {
		for(int i = 0; i != tracks.Count; i++) {
			if(tracks[i].trackName == track) {
				for(int j = 0; j != tracks[i].sounds.Count; j++) {
					if(tracks[i].sounds[j].name == sound) {
						fadeTo(i, j, v);
						break;
					}
				}
				break;
			}
		}
	}
	
	public void fadeTo(int t, int s, float v) {
		fadeTo(t, s, v, defaultFadeDuration);
	}
	
	/// <summary>
	/// Inside commentary the target is ducked the same way as live volumes. A zero duration sets
	/// the volume at once, and a negative one only logs.
	/// </summary>
	public void fadeTo(int t, int s, float v, float duration) {
		if(isCommentary) {
			v *= 0.2f;
		}
		if(duration > 0f) {
			// These lists are indexed in step with sounds, as Track.Awake builds them.
			Track temp = tracks[t];
			temp.targetFadeVol[s] = v;
			temp.currentlyFading[s] = true;
			temp.fadeDuration[s] = duration;
			temp.lastFadeTick[s] = Time.time;
		}
		else if(duration == 0f) {
			tracks[t].sounds[s].sound.volume = v;	
		}
		else {
			Debug.LogError("You tried to call fadeTo() on track #" + t + ", sound #" + s + " with a negative duration of " + duration + "!");	
		}
	}
	
	void Update() {
		for(int i = 0; i < tracks.Count; i++) {
			for(int j = 0; j < tracks[i].sounds.Count; j++) {
				if(tracks[i].currentlyFading[j]) {
					handleFading(i, j);
				}
			}
		}
	}
	
	/// <summary>
	/// Each step moves a fraction dt/duration of the remaining gap, so the approach slows down. For
	/// example, going from 0 to 1 over 1 s with 0.1 s frames gives +0.1, then +0.09, and so on. The
	/// epsilon snap is what ends the fade.
	/// </summary>
	void handleFading(int t, int s) {
		//It determines the change in volume per second, then multiplies it by the amount of time since the last frame to get the change to make
		//It then checks to see if we've reached our target volume, stopping the fade if we have
		float deltaTime = Time.time - tracks[t].lastFadeTick[s];
		// This uses Time.time since the last tick rather than deltaTime, so a fade started
		// mid-frame measures from its own start.
		float volumeChange = ((tracks[t].targetFadeVol[s] - tracks[t].sounds[s].sound.volume) * deltaTime)/tracks[t].fadeDuration[s];
		tracks[t].lastFadeTick[s] = Time.time;
		
		//increments volume by specified amount
		tracks[t].sounds[s].sound.volume += volumeChange;
		//checks to see if we've gotten within a reasonable range of our target volume and just snaps us to it then
		if((tracks[t].sounds[s].sound.volume < tracks[t].targetFadeVol[s] && tracks[t].sounds[s].sound.volume + volumeEpsilon >= tracks[t].targetFadeVol[s])
			|| (tracks[t].sounds[s].sound.volume > tracks[t].targetFadeVol[s] && tracks[t].sounds[s].sound.volume - volumeEpsilon <= tracks[t].targetFadeVol[s])) {
			
			// Once within volumeEpsilon (0.05) of the target, the fade stops and the volume is set
			// exactly.
			tracks[t].currentlyFading[s] = false;
			tracks[t].fadeDuration[s] = 0;
			tracks[t].sounds[s].sound.volume = tracks[t].targetFadeVol[s];
		}
	}
}
