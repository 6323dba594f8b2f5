using UnityEngine;

/// <summary>
/// Two fixed-pixel buttons. Both scene names must be in the build settings for LoadLevel to find
/// them.
/// </summary>
public class GameUI : MonoBehaviour {

	public string sceneToLoad;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(10,10,100,100), "Menu!"))
		{
			Application.LoadLevel("MenuScene");
		}

		if(GUI.Button(new Rect(120,10,100,100), "Another Level!"))
		{
			Application.LoadLevel(sceneToLoad);
		}
	}
}
