/*
 * Each unpaused frame, with probability strength, clones raindrop at a random point in a dx-by-dz
 * rectangle centred on this object and sets its RainTimer duration.
 */
using UnityEngine;

public class CreateRain : MonoBehaviour {

    public GameObject raindrop;
    public float dx = 50;
    public float dz = 20;
    public float strength = 0.1f;
    public int dropDuration = 10;

	// Update is called once per frame
    void Update() {
        if( raindrop != null && Time.timeScale > 0 && Random.value < strength ) {
            Vector3 position = Vector3.zero;
            // With dx 50, the offset spans -25 to 25.
            position.x += Random.value * dx - dx/2;
            position.z += Random.value * dz - dz/2;
            // Maps the local offset to world space.
            position = transform.localToWorldMatrix.MultiplyPoint( position );
            GameObject rainClone = Instantiate(raindrop, position,
			                                Quaternion.Euler(90, 0, 0)) as GameObject; 
			RainTimer timer = rainClone.GetComponent<RainTimer> ();
			timer.duration = dropDuration;
             
        }
    }
}
