/*
 * Keeps one play record on a test server across scene loads. The surviving Play-tagged object
 * posts a start request with the session id and stores the returned play id. Duplicates destroy
 * themselves in Start. Once the reply arrives the object is ready, and when it is destroyed it
 * posts an end request with the play id.
 */
using UnityEngine;
using System.Collections;

public class TestPlayScript : MonoBehaviour {
	public long playId = -1;

    protected const string startPlayUrl = "plays/start";
    protected const string endPlayUrl = "plays/end";
    protected TestSessionScript session;
    protected bool ready = false;

    public bool isReady()
    {
        return this.ready;
    }

	// Use this for initialization
	void Start () {
		// This counts all Play-tagged objects, including this one, so a count above one means
		// another copy already exists.
		if (GameObject.FindGameObjectsWithTag("Play").Length > 1)
	    {
            Destroy(this.gameObject);
        }
	    else
	    {
	        var sessionGo = GameObject.FindGameObjectWithTag("Session");
            if (sessionGo == null)
            {
	            return;
	        }

	        this.session = sessionGo.GetComponent<TestSessionScript>();
	        // Without a ready session there is no id to send, so the play object removes itself.
	        if (this.session == null || !this.session.isReady())
	        {
                Destroy(this.gameObject);
                return;
            }

	        DontDestroyOnLoad(this);

	        var form = new WWWForm();
            form.AddField("sessionID", session.sessionId.ToString());

            var www = new WWW(this.session.testUrl + startPlayUrl, form);
	        StartCoroutine(WaitForStartRequest(www));
	    }
	}

	private IEnumerator WaitForStartRequest(WWW www)
	{
	    yield return www;
	    if (www.error == null)
	    {
            this.playId = long.Parse(www.text);
	    }

	    this.ready = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
    {
        if (this.ready)
        {
	        var form = new WWWForm();
            form.AddField("sessionID", session.sessionId.ToString());
            form.AddField("playID", this.playId.ToString());

	        new WWW(this.session.testUrl + endPlayUrl, form);
        }
    }
}
