/*
 * Each frame moves the object tagged MultiTrackSound onto this object's position, so the music
 * controller follows whatever carries this anchor.
 */
using UnityEngine;

public class MultiTrackAnchor : MonoBehaviour {
	private MultiTrackController soundplayer;
	/// <summary>
	/// Stays false when neither tagged object nor controller is found, so Update moves nothing.
	/// </summary>
	bool controllerFound;
	
	// Use this for initialization
	void Start () {
		if(GameObject.FindGameObjectWithTag("MultiTrackSound")) {
			soundplayer = GameObject.FindGameObjectWithTag("MultiTrackSound").GetComponent<MultiTrackController>();
			if(soundplayer == null) {	
				controllerFound = false;
			}
			else {
				controllerFound = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(controllerFound) {
			soundplayer.transform.position = transform.position;
		}
	}
}
