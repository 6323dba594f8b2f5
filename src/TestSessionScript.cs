/*
 * Opens a test session on a server when the first Session-tagged object starts, keeps that object
 * across scene loads and discards later duplicates. The start request sends the version string.
 * The coroutine stores the returned id and sets ready, which the level and play scripts check
 * before sending their own requests. When the application quits, a ready session posts an end
 * request.
 */
using UnityEngine;
using System.Collections;

public class TestSessionScript : MonoBehaviour {
	public long sessionId = -1;
    public string version = "0.1.2";
    public string testUrl = "http://localhost:8888/";

    protected const string startSessionUrl = "sessions/start";
    protected const string endSessionUrl = "sessions/end";

    protected bool ready = false;
    public bool isReady()
    {
        return this.ready;
    }

	// Use this for initialization
	void Start () {
	    if (GameObject.FindGameObjectsWithTag("Session").Length > 1)
	    {
            Destroy(this.gameObject);
        }
	    else
	    {
	        DontDestroyOnLoad(this);

	        var form = new WWWForm();
            form.AddField("version", version);

            var www = new WWW(this.testUrl + startSessionUrl, form);
	        StartCoroutine(WaitForStartRequest(www));
	    }
	}

    private IEnumerator WaitForStartRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            this.sessionId = int.Parse(www.text);
        }

        // This is set even when the request failed, which leaves sessionId at -1.
        ready = true;
    }

	// Update is called once per frame
	void Update () {
	
	}

	void OnApplicationQuit()
    {
        if (this.ready)
	    {
            var form = new WWWForm();
            form.AddField("sessionID", this.sessionId.ToString());
                
            new WWW(this.testUrl + endSessionUrl, form);
        }
    }
}
