using UnityEngine;

public class LevelSelectScreen : MonoBehaviour
{
	public GUISkin m_GUISkin;
	
	protected LevelProgression levels;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Two 120-pixel columns whose centres sit 100 pixels left and right of the screen centre.
	/// </summary>
	void OnGUI () 
	{
		GUI.skin = m_GUISkin;
	
		// Our buttons need to be laid out vertically so we're going to setup a new group
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 60 - 100, Screen.height / 2f - 100, 120, Screen.height - 200));
	 
		// We're going to loop to setup the buttons on the screen
		GUILayout.BeginVertical();
	 	
		int levsAvailable = LevelProgression.Instance.GetLevelProgression();
		
		// The left column shows at most the first five unlocked levels. It is also bounded by the
		// levels array, so a progression larger than the list cannot index past its end.
		for (int i = 0; i < levsAvailable && i < 5 && i < LevelProgression.Instance.levels.Length; i++)
	    {
	        string levelName = LevelProgression.Instance.levels[i];
	 
	        // We will place a button that will load the target level
	        // for us so that when we click on a button the level
	        // for that button is loaded!
	        if (GUILayout.Button(levelName))
			{
				// The chosen index is set before load() is called.
				LevelProgression.Instance.currentLevel = i;
            	LevelProgression.Instance.load(); // hacky, but fine
			}
	    }
	 
	    // Always end your vertical group when you are done!
	    GUILayout.EndVertical();
	 
	    // Always end your area when you are done!
	    GUILayout.EndArea();
		
		
		// Our buttons need to be laid out vertically so we're going to setup a new group
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 60 + 100, Screen.height / 2f - 100, 120, Screen.height - 200));
	 
		// We're going to loop to setup the buttons on the screen
		GUILayout.BeginVertical();
	 	
		int levsAvailable2 = LevelProgression.Instance.GetLevelProgression();
		
		// The right column continues from index 5 up to the unlocked count; for example, 7
		// unlocked gives buttons for indices 5 and 6.
		for (int i = 5; i < levsAvailable2 && i < LevelProgression.Instance.levels.Length; i++)
	    {
	        string levelName = LevelProgression.Instance.levels[i];
	 
	        // We will place a button that will load the target level
	        // for us so that when we click on a button the level
	        // for that button is loaded!
	        if (GUILayout.Button(levelName))
			{
				LevelProgression.Instance.currentLevel = i;
            	LevelProgression.Instance.load(); // hacky, but fine
			}
	    }
	 
	    // Always end your vertical group when you are done!
	    GUILayout.EndVertical();
	 
	    // Always end your area when you are done!
	    GUILayout.EndArea();
	

		Vector2 mainMenuButtonSize = new Vector2(160, 40);
		
		// The button is centred horizontally, 100 pixels below the screen centre.
		if (GUI.Button(new Rect(Screen.width / 2f - mainMenuButtonSize.x / 2,
					  Screen.height / 2f - mainMenuButtonSize.y / 2 + 100,
					  mainMenuButtonSize.x, mainMenuButtonSize.y), "Main Menu"))
		{
			LevelProgression.Instance.loadMenu();
		}

	}
}
