/*
 * Reports the start and end of one level to a test server for the current session and play. Start
 * only checks the level name and finds a ready session. Update then waits for a ready object
 * tagged "Play" and posts the start request once. A coroutine stores the returned level-play id
 * and marks this object ready. OnDestroy posts the end request only after that point, so leaving a
 * level before the start reply arrives sends nothing.
 */
using UnityEngine;
using System.Collections;

public class TestLevelScript : MonoBehaviour {
	/// <summary>
	/// This stays -1 if the start request fails, because the coroutine sets ready whether or not
	/// the request succeeded.
	/// </summary>
	public long levelPlayId = -1;
    public string levelName = System.String.Empty;

    protected const string startLevelUrl = "levels/start";
    protected const string endLevelUrl = "levels/end";

    protected TestSessionScript session;
    protected TestPlayScript play;
    protected bool ready;
    /// <summary>
    /// This guards Update so the start request is posted only once for each instance.
    /// </summary>
    protected bool requestSent;

    public bool isReady()
    {
        return this.ready;
    }

	// Use this for initialization
	void Start () {
        if (this.levelName == System.String.Empty)
	    {
	        Debug.LogError("Give the level a name, you lazy designer you!");
	        return;
	    }

        var sessionGo = GameObject.FindGameObjectWithTag("Session");
        if (sessionGo == null)
        {
            return;
        }

        this.session = sessionGo.GetComponent<TestSessionScript>();

        if (this.session == null || ! this.session.isReady())
        {
            return;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (this.play == null)
        {
            var playGo = GameObject.FindGameObjectWithTag("Play");
            if (playGo != null)
            {
                this.play = playGo.GetComponent<TestPlayScript>();
            }
            
            if (this.play == null)
            {
                return;
            }
        }

	    // The session stays null when Start returned early, and then the request is never sent.
	    if (!this.requestSent && this.play.isReady() && this.session != null)
	    {
            var form = new WWWForm();
            form.AddField("sessionID", session.sessionId.ToString());
            form.AddField("playID", play.playId.ToString());
            form.AddField("levelName", this.levelName);
            
            var www = new WWW(this.session.testUrl + startLevelUrl, form);
            StartCoroutine(WaitForStartRequest(www));
	        
	        this.requestSent = true;
	    }
	}

	private IEnumerator WaitForStartRequest(WWW www)
	{
	    yield return www;
	    if (www.error == null)
	    {
	        this.levelPlayId = long.Parse(www.text);
	    }

        this.ready = true;
	}

    private void OnDestroy()
    {
        if (this.ready)
        {
            var form = new WWWForm();
            form.AddField("sessionID", session.sessionId.ToString());
            form.AddField("playID", play.playId.ToString());
            form.AddField("levelPlayID", this.levelPlayId.ToString());
            
            new WWW(this.session.testUrl + endLevelUrl, form);
        }
    }
}
