/*
 * Spawns a copy of prefab at this object's position and rotation each time it is triggered. The
 * copy and all its children are activated even if the prefab is stored inactive.
 */
using System.Xml.Serialization;
using UnityEngine;

// No more object == trapped between editor sessions :)
#pragma warning disable 0252, 0253

public class InstantiateEffect : Effect {
    public GameObject prefab;

    public override string Type() {
        return "Instantiate";
    }

    public override void happen() {
        (Instantiate(prefab, transform.position, transform.rotation) as GameObject).SetActiveRecursively(true);
    }
}
