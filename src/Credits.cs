using UnityEngine;

public class Credits : MonoBehaviour {

	public float m_fTimer = 0.0f;
	public float m_ScrollSpeed = 0.5f;
	public float m_Duration = 5.0f;
	public float pauseTime = 2.0f;

	// Use this for initialization
	void Start ()
	{
		transform.position = new Vector3 (0, 0.5f, 0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_fTimer += Time.deltaTime;
		// The timer includes the pause, so with the defaults the credits scroll for 3 of the 5
		// seconds. Keys are ignored during the pause.
		if( m_fTimer < pauseTime )
			return;

		// Move the credits
		transform.Translate (0, m_ScrollSpeed * Time.deltaTime, 0);

		bool bChangeScene = false;
		if (Input.anyKeyDown)
		{
			bChangeScene = true;
		}

		// Either a key press or the full duration moves on to the next video.
		if (bChangeScene || m_fTimer >= m_Duration) {
			LevelProgression.Instance.loadParticularsVideo ();
		}

	}
}
