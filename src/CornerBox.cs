using UnityEngine;

public class CornerBox : MonoBehaviour {

	/// <summary>
	/// Draws a 200 by 100 box 20 pixels in from the bottom-right corner. The count field always
	/// shows "0".
	/// </summary>
	public void OnGUI() {
		float boxWidth = 200;
		float boxHeight = 100;
		
		float xPos = Screen.width - boxWidth - 20;
		float yPos = Screen.height - boxHeight - 20;
		
		Rect boxRect = new Rect(xPos, yPos, boxWidth, boxHeight);
		
		GUI.Box(boxRect, System.String.Empty);
		GUILayout.BeginArea(boxRect);
		
		GUILayout.BeginVertical();
		
		GUILayout.Box("Enemies killed:");
		GUILayout.EndVertical();
    	GUILayout.TextField("0");

		// End the groups and areas we started
		GUILayout.EndArea();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
