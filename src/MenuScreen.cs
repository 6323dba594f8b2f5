/*
 * Draws the main menu with Unity's immediate-mode GUI: two title labels, a column of six buttons,
 * and an optional banner across the top. The buttons hand navigation to LevelProgression, open a
 * web page or quit. Start runs once to report the menu as the current analytics level and to clear
 * hard-mode points. OnGUI then redraws everything and handles clicks on each GUI event.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour {

	public GUISkin m_GUISkin;
	public GUISkin m_GUISkin2;
	
	public GUISkin greenlightSkin;
	public Texture2D greenGradient;
	public Texture2D greenlightTexture;
	/// <summary>
	/// Hides the banner after its first click. The flag is not saved, so the banner returns
	/// whenever this component is created again.
	/// </summary>
	private bool greenlightClicked = false;

	protected TestSessionScript session;
	

	public bool showGreenlightBanner = true;
		
	void Start(){
		// Needs an object tagged Session that carries a TestSessionScript. If none exists, the
		// chained call throws.
		session = GameObject.FindGameObjectWithTag("Session").GetComponent<TestSessionScript>();
		Opacity.SetLevelName("mainmenu");
		// Queues a LevelStart event whose only measure is 0, stamped with the analytics session
		// time.
		Opacity.SubmitEvent("LevelStart", 0);
		
		if(HardMode.Instance.IsEnabled()){
			HardMode.Instance.SetPoints(null);
		}
	}
	
	private void OnGUI()
	{
		GUI.skin = m_GUISkin;
	
		Vector2 labelSize = new Vector2(600,200);
		Vector2 labelSize2 = new Vector2(800,200);
		Vector2 buttonSize = new Vector2(160,35);
		
		Vector2 buttonSizeMM = new Vector2(150,20);
		


		GUI.Label(new Rect(Screen.width / 2f - labelSize.x / 2, Screen.height / 4.5f - labelSize.y / 2, labelSize.x, labelSize.y), "Flatland");

		
		
		GUI.skin = m_GUISkin2;
		
		GUI.Label(new Rect(Screen.width / 2f - labelSize2.x / 2, Screen.height / 4.5f - labelSize2.y / 2 + 40, labelSize2.x, labelSize2.y), "Fallen Angle");
		
		
		GUI.skin = m_GUISkin;
		
		// Buttons are centred and stacked 40 pixels apart, at offsets from -50 to +150 around
		// mid-screen. On a screen 1920 wide, each starts at x = 960 - 80 = 880.
		if(GUI.Button(new Rect(Screen.width / 2f - buttonSize.x / 2, Screen.height / 2f - buttonSize.y / 2 - 50, buttonSize.x, buttonSize.y), "Play"))
		{
			LevelProgression.Instance.loadFirst();
		} 
		if(GUI.Button(new Rect(Screen.width / 2f - buttonSize.x / 2, Screen.height / 2f - buttonSize.y / 2 - 10, buttonSize.x, buttonSize.y), "Level Select"))
		{
			LevelProgression.Instance.loadLevelSelect();
		}
		
		if(GUI.Button(new Rect(Screen.width / 2f - buttonSize.x / 2, Screen.height / 2f - buttonSize.y / 2 + 30, buttonSize.x, buttonSize.y), "Making of"))
		{
			
			Application.OpenURL("http://www.studio.example/flatland-nostalgia/");
			
		}
		
		
		if(GUI.Button(new Rect(Screen.width / 2f - buttonSize.x / 2, Screen.height / 2f - buttonSize.y / 2 + 70, buttonSize.x, buttonSize.y), "Options"))
		{
			LevelProgression.Instance.loadOptionsMenu();
		}
		if(GUI.Button(new Rect(Screen.width / 2f - buttonSize.x / 2, Screen.height / 2f - buttonSize.y / 2 + 110, buttonSize.x, buttonSize.y), "Credits"))
		{
			LevelProgression.Instance.loadCredits();
		}
		if(GUI.Button(new Rect(Screen.width / 2f - buttonSize.x / 2, Screen.height / 2f - buttonSize.y / 2 + 150, buttonSize.x, buttonSize.y), "Quit"))
		{
			Application.Quit();
		}	
				
		
		if (showGreenlightBanner && !greenlightClicked) {
			
			GUI.skin = greenlightSkin;
			
			// The button spans the full width and is as tall as the banner image, so a click
			// anywhere in that strip counts.
			if (GUI.Button (new Rect (0, 0, Screen.width, greenlightTexture.height), "Our next game is on Greenlight!")) {
				Application.OpenURL ("http://greenlight.nextgame.example");
				greenlightClicked = true;
			}
			// The image sits 256 pixels right of centre and is drawn after the button, so it
			// appears on top of it.
			GUI.DrawTexture (new Rect (Screen.width*0.5f - greenlightTexture.width*0.5f + 256, 0, greenlightTexture.width, greenlightTexture.height), greenlightTexture);
		}
	}
}
