/*
 * While the attached Prop is active, each physics step pushes the body downward by gravity. It
 * also adds z-axis torque, which shrinks as the body's x speed grows; the added 0.1 keeps the
 * divisor above zero.
 */
using UnityEngine;

public class Rolling : MonoBehaviour {
	public float moveForce;
	public float gravity;
	public Prop prop;

	// Use this for initialization
	void Start () {
        prop = GetComponent(typeof(Prop)) as Prop;
	}
	
    void FixedUpdate() {
        if(prop.activeProp){
            rigidbody.AddForce(gravity * Vector3.down * Time.fixedDeltaTime);
            rigidbody.AddTorque(new Vector3(0, 0, moveForce * Time.fixedDeltaTime / (Mathf.Abs(rigidbody.velocity.x)  + 0.1f)));
        }
	}

    void Update() {

    }
}
