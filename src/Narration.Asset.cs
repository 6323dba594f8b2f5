/*
 * Holds the inspector data for one narration asset. It carries an audio or subtitle type, the
 * narration and sound clips, fade settings, repeat flags and an optional subtitle set.
 */
using UnityEngine;
using System.Xml.Serialization;

public partial class Narration : ScriptableObject {
	public float fadeAmount;
	public float fadeTime;
	public bool repeatableNarration = false;

	[HideInInspector]public bool isEditorExtended = false;

	public enum NarrationType{Audio, Subtitle};
	//type
	public NarrationType type;

	public AudioClip narrationAsset;

	public AudioClip soundAsset;

	public bool soundAssetRepeat = false;

	//if there's a subtitle set
	public bool isSubtitlePresent;
	public SubtitleSet subtitleSet;

	public bool _times = false;

	//flags for conditions
	public bool f_chain = false;
	
}
