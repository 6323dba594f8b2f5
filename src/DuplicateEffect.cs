/*
 * Keeps this object's children hidden until triggered. Then it shows each child and spawns an
 * active, unparented copy of it at the child's own position.
 */
using UnityEngine;

public class DuplicateEffect : Effect {
	public float width = 100f;

	public override string Type() {
		return "Duplicate";
	}

	void Start() {
		
		foreach(Transform o in gameObject.transform)
        {
            o.gameObject.SetActiveRecursively(false);

        }
	}

	public override void happen(){
		// Iterating transform visits direct children only. Each call adds one more copy of each
		// child.
		foreach(Transform o in transform){
            
			o.gameObject.SetActiveRecursively(true);
            GameObject newObject = (GameObject)Instantiate(o.gameObject);
            newObject.SetActiveRecursively(true);
        }
	}
}
