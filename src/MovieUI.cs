/*
 * Draws a 32-pixel button across the bottom of the screen that opens a web page when clicked.
 */
using UnityEngine;

public class MovieUI : MonoBehaviour {
	
	public GUISkin guiSkin;
	
	void OnGUI() {
		GUI.skin = guiSkin;

		if(GUI.Button(new Rect(0, Screen.height-32, Screen.width, 32), "Our next game - nextgame.example")) {
			Application.OpenURL("http://www.nextgame.example");
		}
	}
}
