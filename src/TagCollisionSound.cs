/*
 * Base for collision sounds. On collision with an object whose tag matches the subclass's
 * targetTag, it stops the current clip. It then plays a random clip from sounds at four times the
 * volume cached in Start.
 */
using UnityEngine;

public abstract class TagCollisionSound : MonoBehaviour {
	protected AudioSource playing;
	protected float volume;
	public AudioClip[] sounds;

	public abstract string targetTag();

	// Use this for initialization
	void Start () {
		playing = GetComponent<AudioSource>();		
		volume = playing.volume;
	}

	public void playSingle() {
		killSound();
		if(sounds.Length > 0)
		{
			playing.clip = sounds[Random.Range(0, sounds.Length)];
			playing.volume = volume*4;
			playing.Play();
		}
	}

	public void killSound() {
		if(playing != null)
		{
			playing.Stop();
			playing.clip = null;
		}
	}

	void OnCollisionEnter(Collision other) {
		if(other.transform.tag == targetTag()) {
			playSingle();
		}
	}
}
