/*
 * Serializable data for one narration: its clip, queue priority, interrupt and clear flags,
 * optional pauses before and after the clip, and timed subtitle lines that NarrationManager plays.
 */
using UnityEngine;

[System.Serializable]
public partial class Narration
{
    [System.Serializable]
    public class Subtitle
    {
        public string Text;
        public Font fontType;
        public float TimeOnScreen;
    }
    
    public string label = string.Empty;
    public AudioClip m_AudioClip;
    public float m_Priority;
    public bool m_InterruptOrAppend;
    public bool m_ClearRemainingInQueue;
    public bool m_PauseBefore;
    public float m_PauseBeforeDuration;
    public bool m_PauseAfter;
    public float m_PauseAfterDuration;
    public Subtitle[] m_Subtitles;
}
