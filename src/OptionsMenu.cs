/*
 * Draws an options screen on every GUI pass, with a title, a volume slider, subtitle and hard-mode
 * toggles, and a button back to the main menu. The slider works on a local copy of the listener
 * volume, taken in Start and written back to AudioListener at the end of every OnGUI call. The two
 * toggles read and write shared singletons directly.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public GUISkin m_GUISkin;
	
	public GUISkin m_GUISkin2;
	
	
	
	/// <summary>
	/// Start replaces this with AudioListener.volume, so the 1.0 default only holds until then.
	/// </summary>
	float m_fVolume = 1.0f;
	
	void Start()
	{
		m_fVolume = AudioListener.volume;
	}
	
	void OnGUI()
	{
		GUI.skin = m_GUISkin;
		
		Vector2 labelSize = new Vector2(600, 200);
		
		Vector2 togglebuttonSize = new Vector2(200, 20);
		
		Vector2 sliderSize = new Vector2(200, 20);
		
		Vector2 mainMenuButtonSize = new Vector2(160, 40);
		
		GUI.Label(new Rect(Screen.width / 2f - labelSize.x/2,
					  Screen.height / 4.5f - labelSize.y/2,
					  labelSize.x, labelSize.y), "Options");
		
		// The second skin styles the volume label, the slider and both toggles, and the first skin
		// is restored before the menu button is drawn.
		GUI.skin = m_GUISkin2;
		GUI.Label(new Rect(Screen.width / 2f - labelSize.x/2 - 50,
					  Screen.height / 2f - labelSize.y/2 -30,
					  labelSize.x, labelSize.y), "Volume");
		
		
		
		m_fVolume = GUI.HorizontalSlider(new Rect(Screen.width / 2f - sliderSize.x/2,
					  Screen.height / 2f  - sliderSize.y/2,
					  sliderSize.x, sliderSize.y), m_fVolume, 0.0f, 1.0f);
		
		Rect m_ToggleButtonPosition = new Rect(Screen.width / 2f - togglebuttonSize.x/2,
					  Screen.height / 2f  - togglebuttonSize.y/2 + 30,
					  togglebuttonSize.x, togglebuttonSize.y);
		
		NarrationManager.Instance.m_ShowSubtitles = GUI.Toggle(m_ToggleButtonPosition, NarrationManager.Instance.m_ShowSubtitles, "Show Subtitles");
		
		Rect m_HardModeButtonPosition = new Rect(Screen.width / 2f - togglebuttonSize.x/2,
					  Screen.height / 2f  - togglebuttonSize.y/2 + 60,
					  togglebuttonSize.x, togglebuttonSize.y);
		
		HardMode.Instance.SetEnabled(GUI.Toggle(m_HardModeButtonPosition, HardMode.Instance.IsEnabled(), "Hard Mode"));
		
		
		GUI.skin = m_GUISkin;
		
		if (GUI.Button(new Rect(Screen.width / 2f - mainMenuButtonSize.x/2,
					  Screen.height / 2f  - mainMenuButtonSize.y/2 + 150,
					  mainMenuButtonSize.x, mainMenuButtonSize.y), "Main Menu"))		
			{
				LevelProgression.Instance.loadMenu();
			}
			
		AudioListener.volume = m_fVolume;
			
	}
}
