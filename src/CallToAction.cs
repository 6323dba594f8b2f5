/*
 * Turns an object into a clickable link: hovering tints it gray, and pressing the mouse opens
 * m_URL.
 */
using UnityEngine;

public class CallToAction : MonoBehaviour {
	public string 	m_URL = "www.google.com";
	
	bool wasClicked = false;
	int cursorSizeX = 32;
	int cursorSizeY = 32;
	Texture2D myCursor;
	bool displayLink = false;
	float red;
	float green;
	float blue;
	
	void Start() {
		red = renderer.material.color.r;
		green = renderer.material.color.g;
		blue = renderer.material.color.b;
	}
	
	/// <summary>
	/// OnMouseOver sets displayLink on each frame the cursor is over the object, and Update
	/// consumes the flag, so the color reverts to the cached RGB with full alpha once hovering
	/// stops.
	/// </summary>
	void Update() {
		if(displayLink) {
			displayLink = false;
		} else {
			renderer.material.color = new Color(red, green, blue, 1.0f);
		}
	}
	
	void OnMouseOver() {
		displayLink = true;
		renderer.material.color = Color.gray;
	}
	
	void OnMouseDown() {
		wasClicked = true;
		Activate();
	}
	
	void OnMouseUp() {
		wasClicked = false;
		Deactivate();
	}
	
	void OnMouseEnter() {
		// wasClicked stays set until mouse up, so dragging out and back in while held opens the
		// URL again.
		if(wasClicked) {
			Activate();
		}
	}
	
	void OnMouseExit() {
		Deactivate();
	}
	
	void Activate() {
		Application.OpenURL(m_URL);
	}
	
	void Deactivate() {
		
	}
	
}
