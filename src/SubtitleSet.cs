/*
 * Serializable list of subtitle lines, each holding its text and its time on screen.
 */
using UnityEngine;

[System.Serializable]
public class SubtitleSet{

	[System.Serializable]
	public class Subtitle{
		public string Text;
		public float TimeOnScreen;
	}

	public Subtitle[] m_Subs;
	
}
