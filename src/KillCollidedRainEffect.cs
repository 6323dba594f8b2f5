/*
 * Once triggered, destroys each object carrying a RainTimer that enters this trigger collider.
 * Objects that entered earlier, or are already inside when it is triggered, are left alone.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class KillCollidedRainEffect : Effect {

	private bool activated;

	public override string Type(){
		return "KillCollidedRain";
	}
	
	// Use this for initialization
	public void Start () {
		activated = false;
	}
	
	public override void happen(){
		activated = true;
	}
	
	void OnTriggerEnter(Collider other){
		if(activated && other.GetComponent<RainTimer>()!= null){
			Destroy(other.gameObject);
		}
	}
}
