using UnityEngine;

public class RainTimer : MonoBehaviour
{
	public float duration;
	private float startTime;
	
	// Use this for initialization
	void Start ()
	{
		startTime = Time.time;
		// The starting speed and the push in Update hold the drop at about -50 on z.
		this.rigidbody.velocity = new Vector3(0, 0, -50);	// move it in its z vector at 50 units per sec
		this.rigidbody.centerOfMass = new Vector3(0, -0.1f, 0);
	}
	
	public void setDuration(int d)
	{
		duration = d;
	}
	// Update is called once per frame
	void Update ()
	{
		float t = Time.time;
		// Lifetime is measured in scaled game time, so a time-scale of zero holds drops in place.
		if(t >= startTime + duration)
		{
			Destroy(this.gameObject);
		} else if(this.rigidbody.velocity.z > -50f)
		{
			this.rigidbody.AddForce(0, 0, -50);
		}
	}
}
