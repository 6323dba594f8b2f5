/*
 * Serializable entry pairing an AudioSource with its starting volume and name.
 */
using System;
using UnityEngine;

[Serializable]
public class SingleAudioTrack {
	public AudioSource sound;
	public float initialVolume;
	public string name;
}
