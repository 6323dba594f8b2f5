/*
 * Serializable record pairing a name string with a new volume.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioTrackChange {
	public string name;
	public float newVolume;
}
