/*
 * Hides this object's direct children at Start. When triggered, it shows them again together with
 * all their descendants.
 */
using UnityEngine;

public class SpawnEffect : Effect {
	public override string Type() {
		return "Spawn";
	}

	void Start() {
        foreach (Transform o in gameObject.transform)
        {
            o.gameObject.SetActiveRecursively(false);

        }
    }

	public override void happen() {
        foreach (Transform o in transform)
        {

            o.gameObject.SetActiveRecursively(true);


        }
		
	}
}
