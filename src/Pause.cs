/*
 * Pauses gameplay by setting Time.timeScale to 0 when the Pause button is pressed outside
 * menu-type scenes. While paused it draws a panel with continue, restart, volume, subtitle and
 * main-menu controls. Update keeps its own clock from real time, because scaled time stops during
 * a pause. That clock debounces the toggle and keeps WasJustUnpaused true briefly after resuming.
 */
using UnityEngine;

public class Pause : MonoBehaviour {

	private static Pause m_Instance = null;
	
	public static Pause Instance
	{
		get
		{
			if( m_Instance == null )
			{
				m_Instance = new GameObject("PauseMenu").AddComponent<Pause>();
			}
			
			return m_Instance;
		}
	}
	
	
	private float m_fLastTSSU;
	private float m_fDelta;
	private float m_fTimer;
	
	private bool m_bIsPaused;
	private bool m_bJustUnpaused;
	private float m_fJustUnpausedTimer;
	
	private float m_fPauseDelay = 0.15f;

	public GUISkin m_BtnSkin;
	
	public GUISkin m_BtnSkin2;
	
	float m_fVolume = 1.0f;
	
	float m_fJustUnpausedDelay = 0.1f;
	
	void Awake(){
		// Overwrites any earlier instance without a check, so Instance returns the component that
		// woke most recently.
		m_Instance = this;
		
		m_fVolume = AudioListener.volume;
	}
	
	// Update is called once per frame
	void Update () {
	
		//DELTA AND INTERNAL TIMER//
		m_fDelta = Time.realtimeSinceStartup - m_fLastTSSU;
		
		m_fLastTSSU = Time.realtimeSinceStartup;
		
		// m_fLastTSSU starts at 0, so the first frame's delta is the whole time since startup.
		// That lets the first press pass the delay at once.
		m_fTimer += m_fDelta;
		
		// Keeps WasJustUnpaused true for 0.1 seconds of real time after resuming, so callers can
		// tell a resume just happened.
		if (!m_bIsPaused && m_bJustUnpaused)
		{
			m_fJustUnpausedTimer += m_fDelta;
			
			if (m_fJustUnpausedTimer >= m_fJustUnpausedDelay)
			{
				m_bJustUnpaused = false;
				m_fJustUnpausedTimer = 0.0f;
			}
		}
		
		// A press counts only if at least 0.15 seconds have passed since the last toggle. It never
		// counts in the menu, level select, options, credits or intro scenes.
		if (Input.GetButtonDown ("Pause") && m_fTimer >= m_fPauseDelay &&
			Application.loadedLevelName != LevelProgression.Instance.menuLevel &&
			Application.loadedLevelName != LevelProgression.Instance.levelSelectLevel &&
			Application.loadedLevelName != LevelProgression.Instance.optionsLevel &&
			Application.loadedLevelName != LevelProgression.Instance.creditsLevel &&
			Application.loadedLevelName != LevelProgression.Instance.introLevel)
		{
			if (m_bIsPaused)
			{
				m_bIsPaused = false;
				Time.timeScale = 1;
				m_bJustUnpaused = true;
			}
			else
			{
				m_bIsPaused = true;
				Time.timeScale = 0;
			}
			
			m_fTimer = 0.0f;
		}
	}
	
	
	void OnGUI()
	{
		if (m_bIsPaused )
		{
			GUI.skin = m_BtnSkin;
			
			Vector2 labelSize = new Vector2(400,200);
			
			Vector2 btnSize = new Vector2(200,20);
			Vector2 chkSize = new Vector2(200,20);
			
			Vector2 b_StandardBtnSize = new Vector2(300.0f, 60.0f);
			
			GUI.Label(new Rect(Screen.width / 2f - labelSize.x / 2, Screen.height / 4f - labelSize.y / 2 - 50, labelSize.x, labelSize.y), "Paused");
			
			if (GUI.Button (new Rect (Screen.width/2f - b_StandardBtnSize.x/2, Screen.height/2f - b_StandardBtnSize.y/2 - 120,
				b_StandardBtnSize.x, b_StandardBtnSize.y), "Continue"))
			{
				m_bIsPaused = false;
				Time.timeScale = 1;
				m_bJustUnpaused = true;
			}
			
			if (GUI.Button (new Rect (Screen.width/2f - b_StandardBtnSize.x/2, Screen.height/2f - b_StandardBtnSize.y/2 - 50,
				b_StandardBtnSize.x, b_StandardBtnSize.y), "Restart Level"))
			{
                CheckPointSingleton.Instance.ResetData();

				// The arena reloads through its own loader. In the editor, queued narration is
				// cleared and the current scene is reloaded directly, while builds go through
				// LevelProgression.load.
				if (Application.loadedLevelName == LevelProgression.Instance.arenaLevel){
					LevelProgression.Instance.loadArena();
				} else {

					if(Application.isEditor){
						NarrationManager.Instance.ClearQueue();
						Application.LoadLevel(Application.loadedLevel);

					} else {
						LevelProgression.Instance.load();
					}
				}
			}

			GUI.skin = m_BtnSkin2;

			GUI.Label(new Rect(Screen.width/2f - labelSize.x/2 - 50, Screen.height/2f - labelSize.y/2 + 10, labelSize.x, labelSize.y), "Volume");

			m_fVolume = GUI.HorizontalSlider (new Rect (Screen.width/2f - btnSize.x / 2, Screen.height/2f + btnSize.y/2 + 5,
			    btnSize.x, btnSize.y), m_fVolume, 0.0f, 1.0f);
			
			// Applied on every GUI event while paused, starting from the listener volume read in
			// Awake.
			AudioListener.volume = m_fVolume;

			Rect chkRect = new Rect (Screen.width/2f - chkSize.x/2, Screen.height/2f - chkSize.y/2+50, chkSize.x, chkSize.y);

			NarrationManager.Instance.m_ShowSubtitles = GUI.Toggle(chkRect, NarrationManager.Instance.m_ShowSubtitles, "Show Subtitles");

			GUI.skin = m_BtnSkin;
			
			if (GUI.Button (new Rect (Screen.width/2f - b_StandardBtnSize.x/2, Screen.height/2f - b_StandardBtnSize.y/2 + 100,
				b_StandardBtnSize.x, b_StandardBtnSize.y), "Main Menu"))
			{
				LevelProgression.Instance.loadMenu();
			}
		}
	}
	
	
	void OnDestroy()
	{
		// Restores normal time when this object goes away, for example on a scene load, so the
		// next scene does not start frozen.
		Time.timeScale = 1;
	}
	
	
	
	public bool IsPaused() 
	{
		return m_bIsPaused;
	}
	
	public bool WasJustUnpaused() 
	{
		return m_bJustUnpaused;
	
	}
}
