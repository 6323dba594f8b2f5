/*
 * Lazily created singleton that maps a progression index to scene names and loads scenes with
 * Application.LoadLevel. The load methods first clear the narration queue, and several also reset
 * checkpoint data and submit a "LevelStart" event. load reads the levels array at currentLevel,
 * sends play to the credits scene once the index passes the end, and records the furthest level
 * reached in PlayerPrefs. loadFirst and loadNext change currentLevel before loading, so that index
 * is the progression state kept between calls.
 */
using UnityEngine;

public class LevelProgression : MonoBehaviour
{
	private static LevelProgression m_Instance = null;  // this will contain our singleton pointer.
	public static LevelProgression Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("LevelProgression").AddComponent<LevelProgression>();
			}
			return m_Instance;
		}
	}
	
	public string[] levels;  // level filenames, in order of progression
	public int currentLevel;  // current level number

	public string menuLevel = "MainMenu";
	public string levelSelectLevel = "LevelSelect";
	public string introLevel = "intro";
	public string arenaLevel = "arena";
    public string creditsLevel = "credits";
    public string optionsLevel = "OptionsMenu";

	private const string m_csLevelProgress = "LevelProgress";
	
	// Use this for initialization
	private void Start() 
	{
		// The instance is registered only here in Start, so until Start runs the getter sees null
		// and builds a fresh object instead.
		m_Instance = this;
	}

    public void load()  // loads current level
    {
        // With currentLevel at or past the end, e.g. 5 on a 5-entry array, credits load at once,
        // and no progress is saved and the queue is not cleared.
        if (currentLevel >= levels.Length)
        {
            Application.LoadLevel(creditsLevel);
            return;
        }
		// Progress is written before the scene changes, so it is recorded even for the scene that
		// is about to load.
		SetSavedLevelProgression();
        if (HardMode.Instance.IsEnabled())
        {
        	// In hard mode the current player's shape points are handed to HardMode, whose object
        	// survives scene loads, before this scene is replaced.
        	GameObject tPlayer = GameObject.FindGameObjectWithTag("Player");
        	if (tPlayer != null)
        	{
	        	BreakableShape tShape = tPlayer.GetComponent<BreakableShape>();
	        	HardMode.Instance.SetPoints(tShape.m_points);
        	}
        }
        NarrationManager.Instance.ClearQueue();
        Opacity.SetLevelName(levels[currentLevel]);
        Opacity.SubmitEvent("LevelStart", 0.0f);
        Application.LoadLevel(levels[currentLevel]);
    }

    public void loadFirst()
    {
        CheckPointSingleton.Instance.ResetData();
        // The index is reset to 0, but the intro scene loads rather than levels[0], and no
        // progress is saved here.
        currentLevel = 0;
        NarrationManager.Instance.ClearQueue();
        Opacity.SetLevelName("intro");
        Opacity.SubmitEvent("LevelStart", 0.0f);
        Application.LoadLevel(introLevel);
    }
    
    public void loadArena()
    {
    	NarrationManager.Instance.ClearQueue();
        Opacity.SetLevelName("arena");
        Application.LoadLevel(arenaLevel);
    }

    public void loadNext()  // loads next level
    {
        NarrationManager.Instance.ClearQueue();
        CheckPointSingleton.Instance.ResetData();
        // Incrementing before load means that stepping past the last entry leads to the credits
        // scene.
        currentLevel++;
        load();
    }

    public void loadMenu()
    {
        NarrationManager.Instance.ClearQueue();
        CheckPointSingleton.Instance.ResetData();
        Opacity.SetLevelName("mainmenu");
        Opacity.SubmitEvent("LevelStart", 0.0f);
        Application.LoadLevel(menuLevel);
    }

    public void loadParticularsVideo()
    {
        NarrationManager.Instance.ClearQueue();
        CheckPointSingleton.Instance.ResetData();
        Application.LoadLevel("video");
    }

    public void loadLevelSelect()
    {
        NarrationManager.Instance.ClearQueue();
        Opacity.SetLevelName("levelselect");
        Opacity.SubmitEvent("LevelStart", 0.0f);
        Application.LoadLevel(levelSelectLevel);
    }

    public void loadOptionsMenu()
    {
        NarrationManager.Instance.ClearQueue();
        Opacity.SetLevelName("options");
        Opacity.SubmitEvent("LevelStart", 0.0f);
        Application.LoadLevel(optionsLevel);
    }
	
	public void loadCredits()
	{
        NarrationManager.Instance.ClearQueue();
        Opacity.SetLevelName("credits");
        Opacity.SubmitEvent("LevelStart", 0.0f);
		Application.LoadLevel(creditsLevel);
	}

    public void OnApplicationQuit()
    {
        // Clearing the static means a later Instance access builds a new object instead of
        // returning this one.
        m_Instance = null;
    }

    public int GetLevelProgression()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so this is 0 until load has run at least
        // once.
        return PlayerPrefs.GetInt(m_csLevelProgress);
    }

    private void SetSavedLevelProgression()
    {
        int tiLevelProg = PlayerPrefs.GetInt(m_csLevelProgress);
        // Stores currentLevel + 1, so reaching index 2 saves 3; nothing is written unless
        // that exceeds the stored value.
        if (currentLevel + 1 > tiLevelProg)
        {
            PlayerPrefs.SetInt(m_csLevelProgress, currentLevel + 1);
        }
    }
}
