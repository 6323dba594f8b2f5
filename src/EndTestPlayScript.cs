using UnityEngine;

public class EndTestPlayScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    // Destroying the persistent Play object triggers its OnDestroy, which reports the end of
	    // the play.
	    var play = GameObject.FindGameObjectWithTag("Play");
		if (play != null)
	    {
			Destroy(play);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
