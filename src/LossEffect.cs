/*
 * Handles the player's death. happen logs the event, saves the time scale, adds a spare
 * AudioListener, takes the Fade material and clears narration. Update then counts real time since
 * the loss, slows the game to a stop, fades to black after 2 s, and after 2.5 s reloads outside
 * the arena level. In the arena, OnGUI instead shows a game-over box with scores and Replay and
 * Main Menu buttons.
 */
using System.Xml.Serialization;
using UnityEngine;


public class LossEffect : Effect
{
	private const float m_cfSpawnDelay = 2.5f;
	private const float m_cfFadeDelay  = 2.0f;

    protected float previousScale;
    protected Material fade;
    private bool levelLost;

	/// <summary>
	/// Real time is tracked by hand because timeScale is driven to 0, which would freeze
	/// Time.deltaTime.
	/// </summary>
	private float m_fLastTSSU;
	private float m_fDelta;
	private float m_fLevelLostTimer;
    
    public override string Type() {
        return "Loss";
    }

    void Update() {
		// m_fLastTSSU updates every frame, even before the loss, so after happen each delta covers
		// one frame.
		m_fDelta = Time.realtimeSinceStartup - m_fLastTSSU;
		m_fLastTSSU = Time.realtimeSinceStartup;
	
		if(levelLost)
		{
			m_fLevelLostTimer += m_fDelta;
		}
		
		// Example: at 60 frames per real second, the timer passes 2.5 after about 150 frames.
		if (levelLost && m_fLevelLostTimer >= m_cfSpawnDelay)
		{
			// Only reload the level if the game is running in a scene!
			if(Application.loadedLevelName != LevelProgression.Instance.arenaLevel)
			{
				// In the editor the current scene is reloaded directly; in a build
				// LevelProgression chooses what to load.
				if (Application.isEditor) 
				{
					// Restored before loading, because the slowdown below may already have reached
					// 0.
					Time.timeScale = previousScale;
	                Application.LoadLevel(Application.loadedLevel);
	            } 
				else 
				{
					Time.timeScale = previousScale;
	                LevelProgression.Instance.load();
				}	    
			}            
        }

        if(levelLost && Time.timeScale > 0)
        {
            // Drops 0.01 per frame, so from 1 it reaches 0 after about 100 frames and is clamped
            // there.
            Time.timeScale -= 0.01f;
            if(Time.timeScale < 0)
            {
                Time.timeScale = 0;  
            }
        }

        if (fade != null)
        {
        	// After 2 s, alpha rises 0.03 per frame and reaches 1 from 0 in 34 frames. The
        	// material is then released, which ends the fade.
        	if (m_fLevelLostTimer >= m_cfFadeDelay) 
        	{
	            if (fade.color.a < 1.0f)
	                fade.color = new Color(0f, 0f, 0f, fade.color.a + 0.03f);
	            else {
	                fade.color = new Color(0f, 0f, 0f, 1f);
	                fade = null;
	            }
			}
        }
    }

	public void OnGUI() {
		// Centres a 200 by 160 box; on a 1280 by 720 screen its corner is at 540, 280.
		if(this.levelLost && Application.loadedLevelName == LevelProgression.Instance.arenaLevel) {
			float rectWidth = 200;
			float rectHeight = 160;
			float rectX = (Screen.width-rectWidth) / 2;
			float rectY = (Screen.height-rectHeight) / 2;
			
			Rect rect = new Rect(rectX, rectY, rectWidth, rectHeight);
			GUI.Box (rect, string.Empty);
						
			GUILayout.BeginArea(rect);
			
			GUILayout.BeginVertical();
			GUILayout.Box("Game Over");				
			int playerScore = Score.Instance.GetScore();
			GUILayout.Box("Your Score: " + playerScore);	
			// A score equal to the high score also counts as new. The high score is stored before
			// it is shown below.
			if(playerScore >= Score.Instance.GetHighScore())
			{
				GUILayout.Box("New High Score!");	
				Score.Instance.SetHighScore(playerScore);
			}
			GUILayout.Box("High Score: " + Score.Instance.GetHighScore());	
			GUILayout.EndVertical();		
		
			if(GUILayout.Button("Replay"))
			{
				Time.timeScale = previousScale; 
				LevelProgression.Instance.loadArena();
			}
			if(GUILayout.Button("Main Menu"))
			{
				Time.timeScale = previousScale; 
				LevelProgression.Instance.loadMenu();
			}
			
			
			GUILayout.EndArea();	
		}
	}
	
	public override void happen() {
        levelLost = true;
		
		// Logs the death with the seconds since the level loaded.
		Opacity.SubmitEvent("playerdied", Time.timeSinceLevelLoad);
		
        previousScale = Time.timeScale;
        new GameObject("AlternateAudioListener").AddComponent<AudioListener>();       
        if (GameObject.FindGameObjectWithTag("Fade"))
        {
            fade = GameObject.FindGameObjectWithTag("Fade").renderer.material;
        }
        
        NarrationManager.Instance.FadeoutAndClearQueue();

    }
}
