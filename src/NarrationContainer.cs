/*
 * Tracks registered AudioSources so that each newly added sound fades out every earlier one.
 * Update lowers the volume of fading sources by 0.03 each frame and drops any source that is
 * silent or has stopped. Commentary mode scales all tracked volumes by 0.2, and sources added
 * during commentary start at that reduced level.
 */
using System.Collections.Generic;
using UnityEngine;

public class NarrationContainer : MonoBehaviour
{
	protected bool isCommentary = false;
	protected List<AudioSource> sources = new List<AudioSource>();
	protected List<AudioSource> fadingSounds = new List<AudioSource>();

    private static NarrationContainer m_Instance = null;  // this will contain our singleton pointer.
    public static NarrationContainer Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("NarrationContainer").AddComponent<NarrationContainer>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    ///  convention is to do things that are self related in the Awake function.
    /// </summary>
    private void Awake()
    {
        m_Instance = this;
    }
    
    public void addSound(AudioSource sound)
    {
    	// Each earlier source starts fading, so only the newest sound is left at full volume.
    	foreach (AudioSource source in sources)
    	{
    		if (!fadingSounds.Contains(source))
    		{
    			fadingSounds.Add(source);
    		}
    	}
		if (isCommentary)
		{
			sound.volume *= 0.2f;
		}
    	sources.Add(sound);
    }
	
	public void startCommentary()
	{
		foreach (AudioSource source in sources)
		{
			source.volume *= 0.2f;
		}
		isCommentary = true;
	}
	
	public void endCommentary()
	{
		isCommentary = false;
		foreach (AudioSource source in sources)
		{
			// Multiplying by 5 undoes the 0.2 factor, e.g. 0.8 becomes 0.16 and then 0.8 again.
			source.volume *= 5.0f;
		}
	}
    
    private void Update()
    {
        List<AudioSource> removeAtEnd = new List<AudioSource>();
	    foreach (AudioSource source in fadingSounds)
	    {
	    	// The step is per frame, not per second, so a source at 1.0 reaches zero after about
	    	// 34 frames at any frame rate.
	    	source.volume -= 0.03f;
	    }
	    foreach (AudioSource source in sources)
	    {
	    	if (source.volume <= 0.0f || !source.isPlaying)
	    	{
	    		removeAtEnd.Add(source);
	    	}
	    }
	    // Removal waits until after enumeration, because a List cannot change while foreach walks
	    // it.
	    foreach (AudioSource source in removeAtEnd)
	    {
	    	sources.Remove(source);
	    	fadingSounds.Remove(source);
	    }
    }
}
