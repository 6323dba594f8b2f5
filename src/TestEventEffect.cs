/*
 * Reports a gameplay event to a test server when triggered. Start finds the objects tagged Session
 * and Level and their test scripts. happen then posts the play id, eventType and, if a target is
 * set, its name and x/z position to the session's URL with events/new appended.
 */
using System.Xml.Serialization;
using UnityEngine;


public class TestEventEffect : Effect
{
    protected const string sendEventUrl = "events/new";

    public string eventType = "";
    public GameObject target;

    protected TestLevelScript level;
    protected TestSessionScript session;

    
    public override string Type()
    {
        return "TestingEvent";
    }

	void Start() {
		// An empty eventType is only logged here, but it makes happen send nothing.
		if (eventType == "") {
			Debug.LogError ("Add an event type!");
		}
		GameObject sessionObj = GameObject.FindGameObjectWithTag("Session");
        // A missing Session object ends setup before Level is looked up, so level stays null and
        // happen sends nothing.
        if (sessionObj == null){
            return;
        }
        session = sessionObj.GetComponent<TestSessionScript>();

        GameObject levelObj = GameObject.FindGameObjectWithTag("Level");
        if (levelObj == null){
            return;
        }
        level = levelObj.GetComponent<TestLevelScript>();
	}

	public override void happen() {

        if (eventType == ""){
                return;
        }

        // A negative id means no recorded play; for example, -1 sends nothing.
        if (level != null && level.levelPlayId >= 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("levelPlayID", level.levelPlayId.ToString());
            form.AddField("eventType", eventType);
            if (target != null)
            {
                form.AddField("target", target.name);
                form.AddField("pos_x", target.transform.position.x.ToString());
                form.AddField("pos_z", target.transform.position.z.ToString());
            }

            // The request is started and never awaited, and its response is not read.
            new WWW(session.testUrl + sendEventUrl, form);
        }
	}
}
