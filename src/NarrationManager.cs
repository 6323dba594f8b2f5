/*
 * Plays queued narrations one at a time through this object's AudioSource and shows their
 * subtitles as a centred GUIText, with four black copies offset around it as an outline. Append
 * inserts entries by priority and can mark the current clip to fade out. Update advances a state
 * machine one step when idle: an optional pause before the clip, the clip itself, an optional
 * pause after it, then the next queue head. Timers use real time and freeze while Pause reports
 * paused. CheckRepeats mutes narrations whose first subtitle has already started too often, and
 * that count is wiped on MainMenu. The object survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(GUIText))]
public class NarrationManager : MonoBehaviour
{
    private static NarrationManager m_Instance = null;  // this will contain our singleton pointer.
    public static NarrationManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("NarrationManager").AddComponent<NarrationManager>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Compared against earlier starts that share the same first subtitle text; with the value 2,
    /// the third start plays muted.
    /// </summary>
    public int m_NarrationRepeatAmount = 2;

    public bool m_ShowSubtitles = true;
	private string        m_sCurrSubText = string.Empty;
    /// <summary>
    /// Append keeps this in ascending m_Priority order, and index 0 plays next.
    /// </summary>
    public List<Narration> m_NarrationQueue;
    private AudioSource   source;
    private float         normalVolume;
    private Narration	  m_CurrNarration;
	private bool		  m_bClipWasPaused;
	private float		  m_fPauseTimer;
	private float		  m_fPauseTime;
	private bool		  m_bInPause;
	private bool          m_bPlayingClip;
	/// <summary>
	/// The last realtimeSinceStartup reading, so m_fDelta does not depend on Time.timeScale.
	/// </summary>
	private float		  m_fLastTSSU;
	private float		  m_fDelta;
	private float		  m_fSubTimer;
	private float		  m_fSubTime;
	private int           m_iCurrSub;
	private Narration	  m_FadingNaration;
	private bool		  m_bIsFading;
	private float		  m_fFadeTime = 1.0f;
	private float 		  m_fFadeTimer;
	private List<GUIText> offsetTexts = new List<GUIText>();

	private List<string> m_RepeatList = new List<string>();

    private void Awake()
    {
    	// Seeding the timestamp stops the first Update's delta from covering all the time since
    	// startup.
    	m_fLastTSSU = Time.realtimeSinceStartup;
        DontDestroyOnLoad(this);  // let the game object stick around
        m_Instance = this;
        source = GetComponent<AudioSource>();
        source.playOnAwake = false;
        // Captured before the override below, so clips play at the Inspector volume, because each
        // start and each finished fade restores normalVolume.
        normalVolume = source.volume;
        
        source.volume = 20;  // fixed. Overrides Unity Inspector property
        if (m_NarrationQueue == null)
        {
        	m_NarrationQueue = new List<Narration>();
        }

        // Text for subtitles outlined

        transform.position      = new Vector3(0.5f, 0.0f, 0.0f);
		guiText.alignment       = TextAlignment.Center;
		guiText.anchor          = TextAnchor.LowerCenter;
		guiText.pixelOffset     = new Vector2(0.0f, 5.0f);
        guiText.fontSize        = 20;

		// The four copies sit one pixel diagonally off the main text's 5-pixel offset, at (-1,6),
		// (1,6), (1,4) and (-1,4), in black at z -0.1.
		for (int i = 0; i != 4; ++i) 
		{
			GUIText mOffsetText = new GameObject("offsetText").AddComponent<GUIText>();
			mOffsetText.transform.parent = transform;
			mOffsetText.transform.position = new Vector3(0.5f, 0.0f, -0.1f);
			mOffsetText.material.color = Color.black;
			mOffsetText.alignment = TextAlignment.Center;
			mOffsetText.anchor = TextAnchor.LowerCenter;
			mOffsetText.fontSize = 20;
			if (i == 0)
			{
				mOffsetText.pixelOffset = new Vector2(-1.0f, 6.0f);
			}
			else if (i == 1)
			{
				mOffsetText.pixelOffset = new Vector2(1.0f, 6.0f);
			}
			else if (i == 2)
			{
				mOffsetText.pixelOffset = new Vector2(1.0f, 4.0f);
			}
			else if (i == 3)
			{
				mOffsetText.pixelOffset = new Vector2(-1.0f, 4.0f);
			}

			offsetTexts.Add(mOffsetText);
		}

    }

    private void Update()
    {
    	// This check runs every frame on MainMenu but only acts when the list holds entries.
    	if (Application.loadedLevelName == "MainMenu" && m_RepeatList.Count > 0)
    	{
    		WipeRepeatList();

    		Debug.Log("Main menu loaded, wiping repeat list");
    	}

    	// The timestamp updates even while paused, so paused time is never added to any timer.
    	m_fDelta = Time.realtimeSinceStartup - m_fLastTSSU;
		m_fLastTSSU = Time.realtimeSinceStartup;
        if (!Pause.Instance.IsPaused())
		{
			// Resumes a clip that the paused branch below stopped with Pause.
			if (m_bClipWasPaused)
			{
				source.Play();
				m_bClipWasPaused = false;
			}
			if (m_bIsFading)
			{
				m_fFadeTimer += m_fDelta;
				// The fade is linear over m_fFadeTime seconds: after 0.25 s with normalVolume 0.8
				// the volume is 0.75 × 0.8 = 0.6, and at 1 s it reaches 0 and the clip stops.
				float m_fPrcnt = (1.0f - m_fFadeTimer / m_fFadeTime) * normalVolume;
				if (m_fPrcnt <= 0.0f || !source.isPlaying)
				{
					m_fFadeTimer      = 0.0f;
					m_bIsFading       = false;
					// Ending a fade also cancels any running pause. m_bPlayingClip stays set, so
					// the next idle frame runs the after-clip step.
					m_bInPause        = false;
					source.Stop();
					source.volume     = normalVolume;
				}
				else
				{
					source.volume = m_fPrcnt;
				}
			}
			if (m_bInPause)
			{
				m_fPauseTimer += m_fDelta;
				if (m_fPauseTimer > m_fPauseTime)
				{
					m_bInPause = false;
				}
			}
			else if (!source.isPlaying && !m_bIsFading)
			{
				source.clip = null;
				// A clip has just finished: its after-pause starts if it has one, and the
				// narration is released.
				if (m_bPlayingClip)
				{
					if (m_CurrNarration.m_PauseAfter)
					{
						m_fPauseTime = m_CurrNarration.m_PauseAfterDuration;
						m_fPauseTimer = 0.0f;
						m_bInPause = true;
					}
					m_CurrNarration = null;
					m_bPlayingClip = false;
				}
				else if (m_CurrNarration != null)
				{
					source.volume = normalVolume;
					// CheckRepeats may set the volume to 0 after normalVolume was applied, so a
					// repeated narration plays silently but still shows its subtitles.
					CheckRepeats(m_CurrNarration);
					source.clip = m_CurrNarration.m_AudioClip;
					source.Play();
					
					// Starting at -1 lets ActivateNextMessage step to subtitle 0.
					m_iCurrSub = -1;
					ActivateNextMessage();
					m_bPlayingClip = true;
                    
				}
				else if (m_NarrationQueue.Count > 0)
				{
					m_CurrNarration = m_NarrationQueue[0];
					source.volume = normalVolume;
					// One with a before-pause is counted when its clip starts, in the branch above.
					if (!m_CurrNarration.m_PauseBefore)
						CheckRepeats(m_CurrNarration);
					m_NarrationQueue.RemoveAt(0);
					if (m_CurrNarration.m_PauseBefore)
					{
						m_fPauseTime = m_CurrNarration.m_PauseBeforeDuration;
						m_fPauseTimer = 0.0f;
						m_bInPause = true;
					}
					else
					{
						source.clip = m_CurrNarration.m_AudioClip;
						source.Play();
						
						m_iCurrSub = -1;
						ActivateNextMessage();

						m_bPlayingClip = true;
					}
				}
				else
				{
					m_CurrNarration = null;
					m_bPlayingClip = false;
				}
			}

			// The subtitle timer runs in every unpaused state, including pauses between clips.
			m_fSubTimer += m_fDelta;
			setText(m_sCurrSubText);
			if (m_fSubTimer >= m_fSubTime)
			{
				if (m_CurrNarration != null)
				{
					// Lines advance only while text is showing; after the last line, or while
					// subtitles are hidden, guiText.text is empty and the index stays where it is.
					if ((guiText.text != string.Empty) && (m_CurrNarration.m_Subtitles != null))
					{
						ActivateNextMessage();
					}
				}
				else
				{
					m_sCurrSubText = string.Empty;
					setText(m_sCurrSubText);
				}
			}
		}
        else
        {
            // All timers freeze here too, because the unpaused branch above is skipped.
            if (source.isPlaying)
            {
				m_bClipWasPaused = true;
                source.Pause();
            }
        }
    }

    public void Append(Narration a_Narration)
    {
        if (a_Narration != null)
        {
			if (m_CurrNarration != null)
			{
				// A new entry with equal or higher priority fades out the current clip, but only
				// if that clip allows interruption; the fade does not remove the new entry from
				// the queue.
				if (a_Narration.m_Priority >= m_CurrNarration.m_Priority)
				{
					if (m_CurrNarration.m_InterruptOrAppend)
					{
						m_bIsFading = true;
					}
				}
			}
			
			// The new entry goes before the first entry with a strictly greater priority, so equal
			// priorities keep arrival order; e.g. [1,3] plus 2 gives [1,2,3].
			for (int i = 0; i < m_NarrationQueue.Count; ++i)
			{
				Narration curr = m_NarrationQueue[i];
				if (a_Narration.m_Priority < curr.m_Priority)
				{
					m_NarrationQueue.Insert(i, a_Narration);
					if (a_Narration.m_ClearRemainingInQueue)
					{
						// Drops every entry after the new one, which are all entries with a
						// greater priority value.
						ClearQueueFromIndex(i+1);
					}
                    return;
				}
			}
			// When no entry has a greater priority the new one goes last, so
			// m_ClearRemainingInQueue has nothing to remove.
			m_NarrationQueue.Insert(m_NarrationQueue.Count, a_Narration);
			
        }
        else
        {
            Debug.Log("Narration Manager Append Failed: Narration is null.");
        }
    }

    public void ClearQueue()
    {
        m_NarrationQueue.Clear();
    }
    public void ClearQueueFromIndex(int i)
    {
    	// i must lie between 0 and Count, or RemoveRange throws.
    	m_NarrationQueue.RemoveRange(i,m_NarrationQueue.Count-i);
    }
	
	public void FadeoutAndClearQueue()
	{
		m_bIsFading = true;
		ClearQueue();
	}

    public void SetShowSubtitles(bool show)
    {
        m_ShowSubtitles = show;
    }

    public bool GetShowSubtitles()
    {
        return m_ShowSubtitles;
    }

    private void setText(string s)
    {
        if (m_ShowSubtitles)
        {
            // setText runs every frame, so the texts are only rewritten when the string changes.
            if (guiText.text != s)
            {
                guiText.text = s;
                foreach (GUIText gui in offsetTexts)
                {
                    gui.text = s;
                }
            }
        }
        else
        {
            if (guiText.text != string.Empty)
            {
                guiText.text = string.Empty;
                foreach (GUIText gui in offsetTexts)
                {
                    gui.text = string.Empty;
                }
            }
        }
    }

	public bool IsCurrentlyPlaying()
	{
		// True while an entry waits out its before-pause, plays, or sits queued; false during an
		// after-pause when the queue is empty.
		return m_CurrNarration != null || m_NarrationQueue.Count > 0;
	}

    private void ActivateNextMessage()
    {
        m_fSubTimer = 0.0f;
        // Past the last subtitle, or with none, the text is cleared.
        if (m_CurrNarration.m_Subtitles == null || m_iCurrSub >= m_CurrNarration.m_Subtitles.Length - 1)
        {
            m_sCurrSubText = string.Empty;
            setText(m_sCurrSubText);
        }
        else
        {
            // A line's TimeOnScreen is the wait before the next line; lines of 2 s and 3 s show at
            // 0 s and 2 s and are cleared at 5 s.
            ++m_iCurrSub;
            m_fSubTime = m_CurrNarration.m_Subtitles[m_iCurrSub].TimeOnScreen;
            m_sCurrSubText = m_CurrNarration.m_Subtitles[m_iCurrSub].Text;
            setText(m_sCurrSubText);
        }
    }

    private bool CheckRepeats(Narration narration)
    {
		int repeatCount = 0;
        // The first subtitle's text is the repeat key; a narration without one is not counted.
        if (narration.m_Subtitles != null && narration.m_Subtitles.Length > 0 && narration.m_Subtitles[0].Text != null)
        {
            // Every counted start is recorded, muted ones included, so the list only grows until
            // WipeRepeatList.
            m_RepeatList.Add(narration.m_Subtitles[0].Text);
			// Count-1 skips the entry that was just added.
			for (int i = 0; i < m_RepeatList.Count-1; ++i)
			{
				if (narration.m_Subtitles[0].Text == null)
				{
					Debug.Log("Count: " + repeatCount + " is null");
				}
				if (m_RepeatList[i] == narration.m_Subtitles[0].Text)
				{
					repeatCount++;
					if (repeatCount >= m_NarrationRepeatAmount)
					{
						// Muting relies on the caller having just set normalVolume; Update does
						// not use the returned bool.
						source.volume = 0.0f;
						return true;
					}
				}
			}
        }

		return false;
    }

	public void WipeRepeatList()
	{
		m_RepeatList.Clear();
	}
}
